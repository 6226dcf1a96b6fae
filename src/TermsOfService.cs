/*
 * Lets other code open the terms sign form through a static instance and records the signed choice
 * on DuelServerComs.
 */
using UnityEngine;

public class TermsOfService : MonoBehaviour
{
    public static TermsOfService Instance;
    [SerializeField] GameObject signForm;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void SetSigned(bool signed)
    {
        DuelServerComs.TermSigned = signed;
    }
    
    public static bool OpenSignForm()
    {
        // Returning false tells callers that no form was shown.
        if (Instance == null)
            return false;
            
        Instance.signForm.SetActive(true);
        return true;
    }
}
