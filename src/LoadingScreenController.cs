/*
 * Runs the loading screen: Start makes the background opaque and animates a dotted loading label
 * until StartCountdown stops it. StartCountdown then shows a numbered countdown, a fight message
 * and a background fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean.Localization;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class LoadingScreenController : MonoBehaviour
{
    [SerializeField] TMP_Text loadingText;
    [SerializeField] TMP_Text countdownText;
    [SerializeField] private Image background;
    [SerializeReference] private HeroRoatingAnimation heroRoatingAnimation;

    public static LoadingScreenController Instance;
    Coroutine loadingRoutine;
    bool hasStarted;

    void Awake()
    {
        Instance = this;
    }

    void Start() 
    {
        Color col = background.color;
        col.a = 1;
        background.color = col;

        // If StartCountdown ran before Start, the loading animation is not started at all.
        if (hasStarted)
            return;
        loadingRoutine = StartCoroutine(Loading());
    }

    public void StartCountdown(float delay = 3)
    {
        hasStarted = true;

        if (loadingRoutine != null)
            StopCoroutine(loadingRoutine);

        StartCoroutine(Countdown(delay));
    }

    IEnumerator Loading()
    {
        string baseText = LeanLocalization.GetTranslationText("DuelFirstLoading", "", "Loading");
        loadingText.text = baseText;
        while(true)
        {
            loadingText.text += ".";
            yield return new WaitForSeconds(0.5f);
            loadingText.text += ".";
            yield return new WaitForSeconds(0.5f);
            loadingText.text += ".";
            yield return new WaitForSeconds(0.5f);
            loadingText.text = baseText;
        }
    }

    IEnumerator Countdown(float delay)
    {
        loadingText.gameObject.SetActive(false);
        countdownText.gameObject.SetActive(true);
        heroRoatingAnimation.HideAnim();
        
        float fadeHoldDelay = 1;
        // The background fades in over 1 s, then out over the rest; with delay 3 the out-fade
        // takes 2 s, ending with the countdown.
        background.DOFade(1, fadeHoldDelay).onComplete += () => background.DOFade(0, delay - fadeHoldDelay);

        // Counts down whole seconds from delay: 3 shows 3..., 2..., 1...; a delay of 2.5 would
        // show 2.5..., 1.5..., 0.5....
        for (float i = delay; i > 0; i--)
        {
            countdownText.text = $"{i}...";
            yield return new WaitForSeconds(1);
        }

        countdownText.text = LeanLocalization.GetTranslationText("DuelFight");
        // The fight text stays one second, then fades out over a quarter second.
        yield return new WaitForSeconds(1);
        countdownText.DOFade(0, 0.25f);
    }
}
