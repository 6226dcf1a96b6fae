using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A pointer state that gives the controller a selection back: when it is left with nothing live
/// selected (its panel closed, say), OverrideGameObject is selected after SkippedFrames frames.
/// </summary>
public class ReselectStateBase : PointerStateBase
{
    public GameObject OverrideGameObject;
    public int SkippedFrames;

    public ReselectStateBase(GameObject gameObject) : base(gameObject)
    {
    }

    public override void Exit()
    {
        base.Exit();
        InputManager.Instance.StartCoroutine(WickedExtensions.Wait1Frame(() =>
        {
            var selected = EventSystem.current.currentSelectedGameObject;
            if (InputManager.IsMouseActive || (selected && selected.activeInHierarchy)) return;
            if (OverrideGameObject && OverrideGameObject.activeInHierarchy)
            {
                InputManager.SelectObject(OverrideGameObject);
            }
        }, SkippedFrames));
    }
}
