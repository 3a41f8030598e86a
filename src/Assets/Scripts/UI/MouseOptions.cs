/*
 * Applies saved mouse inversion and sensitivity to two MouseLook components: horizontal on this
 * object, vertical on the main camera's parent. It runs at Start and whenever ApplyMouseOptions is
 * called again.
 */
using System;
using UnityEngine;

[Serializable]
public class MouseOptions : MonoBehaviour
{
    public virtual void Start()
    {
        ApplyMouseOptions();
    }

    public virtual void ApplyMouseOptions()
    {
        var mouse_x_inv = PlayerPrefsX.GetBool("Invert Mouse Horizontal");
        var mouse_y_inv = PlayerPrefsX.GetBool("Invert Mouse Vertical");
        // Sensitivity defaults to 10. Inversion negates it, so a saved 8 becomes -8.
        float mouseX = PlayerPrefs.GetFloat("Mouse Sensitivity X", 10);
        float mouseY = PlayerPrefs.GetFloat("Mouse Sensitivity Y", 10);
        MouseLook xmouse = null;
        var player = transform;
        if (player) xmouse = (MouseLook) player.GetComponent(typeof (MouseLook));
        var ymouse = (MouseLook) Camera.main.transform.parent.GetComponent(typeof (MouseLook));
        if (xmouse)
        {
            if (mouse_x_inv)
                xmouse.sensitivityX = -mouseX;
            else
                xmouse.sensitivityX = mouseX;
        }
        if (ymouse)
        {
            if (mouse_y_inv)
                ymouse.sensitivityY = -mouseY;
            else
                ymouse.sensitivityY = mouseY;
        }
    }
}
