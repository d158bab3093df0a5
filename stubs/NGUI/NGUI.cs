// Stand-in for NGUI, the UI toolkit on Unity: labels, sprites, grids and tweens, as far as the
// game's scripts call them. A plain stand-in written from those calls, not NGUI's code.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
    public float fillAmount = 1f;
    public int width = 100;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    /// <summary>Lays the active children out in a row.</summary>
    public void Reposition()
    {
        int index = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
                child.localPosition = new Vector3(cellWidth * index++, 0f, 0f);
        }
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor;
    bool playing;

    public void ResetToBeginning()
    {
        tweenFactor = 0f;
        OnUpdate(tweenFactor);
    }

    public void PlayForward()
    {
        playing = true;
    }

    void Update()
    {
        if (!playing)
            return;
        tweenFactor = Mathf.Lerp(0f, 1f, tweenFactor + Time.deltaTime / duration);
        OnUpdate(tweenFactor);
        playing = tweenFactor < 1f;
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 0f;
    public float to = 1f;
    public float value;

    protected override void OnUpdate(float factor)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
