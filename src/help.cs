/*
 * Draws a controls help box at the top left of the screen. The H key toggles it, and it starts out
 * visible.
 */
using UnityEngine;

public class help : MonoBehaviour
{
    private bool hide;

    void Start()
    {
    
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.H))
            hide = !hide;
    }

    void OnGUI()
    {
        //Info for controls
        if(!hide)
        GUI.Box(new Rect(0, 0,300, 80), "Press 'C' to switch cameras \nPress 'H' to hide help\nfor driving switch button 'controlled' \n on the car script ");

    }
}
