/*
 * Ends the application through Application.Quit whenever its public Quit method is invoked.
 */
using UnityEngine;

public class QuitScript : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
