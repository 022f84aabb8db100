/*
 * Holds a list of domain fragments and a redirect URL. Awake does no work.
 */
using UnityEngine;

public class WeblocationChecker : MonoBehaviour
{
    public string[] domainMustContain;

    public string redirectURL;

    private void Awake()
    {
	}
}
