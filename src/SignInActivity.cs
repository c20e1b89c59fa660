/*
 * Holds day icon sprites for a sign-in panel. No behaviour is defined here.
 */
using UnityEngine;

public class SignInActivity : MonoBehaviour
{
    public UISprite[] dayIcons;

    void Start()
    {
       
    }

    void Update()
    {
    }
}
