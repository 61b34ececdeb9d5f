using UnityEngine;

/// <summary>
/// Class <c>ControlBase</c> base class for all controls
/// </summary>
/// <remarks>
/// EVERY derived class is a MonoBehaviour!
/// </remarks>
public abstract class ControlBase : MonoBehaviour
{
    /// <summary>
    /// Called to make control usable
    /// </summary>
    /// <returns> time till animation end </returns>
    abstract public float Show();

    /// <summary>
    /// Called to stop using control
    /// </summary>
    /// <returns> time till animation end </returns>
    abstract public float Hide();

    /// <summary>
    /// Hides the control at once, skipping the animation that Hide plays. Unlike Show and Hide it
    /// returns no time, because there is no animation to wait for.
    /// </summary>
    abstract public void HideNow();

    /// <summary>
    /// Changes text in the control
    /// </summary>
    /// <param name="txt"> Txt. </param>
    abstract public void SetText(string txt);

    /// <summary>
    /// Gets text from control
    /// </summary>
    /// <returns> text </returns>
    abstract public string GetText();

    /// <summary>
    /// Sets the size of the font.
    /// </summary>
    /// <param name="fontSize"> Font size. </param>
    abstract public void SetFontSize(float fontSize);

    /// <summary>
    /// Gets the size of the font.
    /// </summary>
    /// <returns> The font size. </returns>
    abstract public float GetFontSize();
}
