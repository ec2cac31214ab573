/*
 * Scales a list of UI panels by a factor chosen from the screen width, once at start and again
 * whenever the width or height differs from the last size seen. UpdateInterfaceSize picks the
 * factor, and SetPanelSize writes it as a uniform localScale on each panel.
 */
using UnityEngine;

public class ResizePanels : MonoBehaviour 
{
    public Resolution currentScreenResolution;
    public int screenWidth, screenHeight;
    public float panelSize;
    public UIPanel[] resizePanels;

    private void Start()
    {
        UpdateInterfaceSize();
    }

    private void Update()
    {
        // Only a change in pixel size triggers a rescale, so ordinary frames skip the work.
        if (screenWidth != Screen.width || screenHeight != Screen.height)
        {
            UpdateInterfaceSize();
        }
    }

    public void UpdateInterfaceSize()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        currentScreenResolution = Screen.currentResolution;

        Debug.Log("Update interface size. Current width is : " + screenWidth);

        // The width bands do not overlap and together cover every width, so exactly one
        // SetPanelSize call runs: 1366 falls in 1281–1600 and gives 0.6, and 2560 gives 1.0.
        // Height only splits two bands whose halves give the same factor.
        if (screenWidth < 640)
        {
            SetPanelSize(0.25f);
        }

        if (screenWidth >= 640 && screenWidth <= 854)
        {
            SetPanelSize(0.35f);
        }

        if (screenWidth > 854 && screenWidth <= 960)
        {
            SetPanelSize(0.4f);
        }

        if (screenWidth > 960 && screenWidth <= 1024 && screenHeight <= 600) // Just in case this horrible res is used...
        {
            SetPanelSize(0.5f);
        }

        if (screenWidth > 960 && screenWidth <= 1024 && screenHeight > 600)
        {
            SetPanelSize(0.5f);
        }

        if (screenWidth > 1024 && screenWidth <= 1136)
        {
            SetPanelSize(0.5f);
        }

        if (screenWidth > 1136 && screenWidth <= 1280 && screenHeight <= 720) // Just in case this horrible res is used...
        {
            SetPanelSize(0.5f);
        }

        if (screenWidth > 1136 && screenWidth <= 1280 && screenHeight > 720)
        {
            SetPanelSize(0.5f);
        }

        if (screenWidth > 1280 && screenWidth <= 1600)
        {
            SetPanelSize(0.6f);
        }

        if (screenWidth > 1600 && screenWidth <= 1920)
        {
            SetPanelSize(0.75f);
        }

        if (screenWidth > 1920 && screenWidth <= 2048)
        {
            SetPanelSize(1.0f);
        }

        if (screenWidth > 2048)
        {
            SetPanelSize(1.0f);
        }
    }

    public void SetPanelSize(float size)
    {
        Debug.Log("SetPanelSize called with size: " + size);

        panelSize = size;

        float scaleMult = 1.0f;

        for (int i = 0; i < resizePanels.Length; i++)
        {
            UIPanel resizePanel = resizePanels[i];

            // Each panel's multiplier is picked by GameObject name; both cases give 1.0, so a
            // panel's scale equals size on all three axes, e.g. 0.75 gives (0.75, 0.75, 0.75).
            switch (resizePanel.gameObject.name)
            {
                case "OptionsPanel":
                    scaleMult = 1.0f;
                    break;
                default:
                    scaleMult = 1.0f;
                    break;
            }

            Vector3 scaleVector = new Vector3(size * scaleMult, size * scaleMult, size * scaleMult);
            resizePanel.gameObject.transform.localScale = scaleVector;
        }
    }   
}
