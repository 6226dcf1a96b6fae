/*
 * Keeps a continue button disabled until two gates open: the duel server reports Connected and, on
 * the first screen, a hero has been bought. Start wires the purchase events and runs the login
 * while a dotted label animates, then calls Connect. Each gate sets its flag and calls ReadyCheck,
 * which enables the button once both flags are true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;

public class DuelLogInContinue : MonoBehaviour
{
    [SerializeField] bool firstScreen;
    [SerializeField] Button button;
    [SerializeField] TMP_Text buttonText;
    [SerializeField] PartyHero[] heroes;

    Coroutine loadingCoroutine;
    bool loginCheck;
    bool heroBuyCheck;

    IEnumerator Start()
    {
        button.interactable = false;
        // Off the first screen no purchase is needed, so that gate starts open.
        if (firstScreen)
        {
            foreach (PartyHero hero in heroes)
                hero.OnBuyHero += (_) => {heroBuyCheck = true; ReadyCheck();};
        }
        else
            heroBuyCheck = true;


        if (DuelServerComs.State != DuelServerComs.ComsState.Connected)
        {
            loadingCoroutine = StartCoroutine(LoadingText());
            yield return DuelServerComs.Instance.Login();
        } 

        Connect();
    }

    IEnumerator LoadingText()
    {
        // Disables the button and greys its text while loading.
        button.interactable = false;
        buttonText.color = Color.grey;
        string baseText = LeanLocalization.GetTranslationText("DuelFirstLoading");
        buttonText.text = baseText;
        // Cycles one to three dots after the base text, one step every half second.
        while(true)
        {
            buttonText.text += ".";
            yield return new WaitForSeconds(0.5f);
            buttonText.text += ".";
            yield return new WaitForSeconds(0.5f);
            buttonText.text += ".";
            yield return new WaitForSeconds(0.5f);
            buttonText.text = baseText;
        }
    }

    void Connect()
    {
        // If login ended in any other state, the button stays disabled and the loading label keeps
        // animating.
        if (DuelServerComs.State != DuelServerComs.ComsState.Connected)
            return;

        if (loadingCoroutine != null)
            StopCoroutine(loadingCoroutine);

        buttonText.text = LeanLocalization.GetTranslationText("Continue");
        loginCheck = true;

        ReadyCheck();
    }

    void ReadyCheck()
    {
        if (!loginCheck || !heroBuyCheck)
            return;

        button.interactable = true;
        buttonText.color = Color.white;
    }
}
