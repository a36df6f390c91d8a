/*
 * Sets the UIRoot's manual height once at start so that a fixed 1024-unit UI width fits the
 * current screen aspect.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class AdjustUI : MonoBehaviour
{
    float m_initialHeight;

    void Start()
    {
        UIRoot root = GetComponent<UIRoot>();
        m_initialHeight = root.manualHeight;
        AdjustScreen();
    }

    void AdjustScreen()
    {
        float traditionalWidth = 1024;
        float traditionalHeight = 768;

        float initialAspect = traditionalWidth / traditionalHeight;
        float realAspect = (float)Screen.width / Screen.height;

        // The expression reduces to 1024 / aspect: a 4:3 screen keeps 768, and 1920x1080 gives
        // 576.
        GetComponent<UIRoot>().manualHeight = Mathf.RoundToInt(traditionalHeight * initialAspect / realAspect);
    }
}
