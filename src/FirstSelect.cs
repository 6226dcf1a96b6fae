/*
 * Registers its object with InputManager as a fallback selection and selects it a set number of
 * frames after enabling; with delayInsert, the registration also waits for that callback.
 */
using UnityEngine;

public class FirstSelect : MonoBehaviour
{
    [SerializeField]
    private bool delayInsert;

    [SerializeField]
    private int frames = 1; 

	private Coroutine coroutine;

	private void OnEnable()
	{
        if (!delayInsert)
        {
            InputManager.AddFirstSelection(this);
        }
        coroutine = StartCoroutine(WickedExtensions.Wait1Frame(() => 
        {
		    InputManager.SelectObject(gameObject, true);
            if (delayInsert)
            {
				InputManager.AddFirstSelection(this);
			}
        }, frames));
	}

    private void OnDisable()
    {
        // Stopping the pending coroutine keeps a disabled object from being selected or registered
        // after it has already been unregistered.
        if (coroutine != null) StopCoroutine(coroutine);
        InputManager.RemoveFirstSelection(this);
    }
}
