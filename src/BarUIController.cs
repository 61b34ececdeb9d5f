/*
 * Base component whose OnHide and OnShowCompleted are empty virtual hooks for subclasses to
 * override.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarUIController : MonoBehaviour 
{
    public virtual void OnHide()
    {
    }

    public virtual void OnShowCompleted()
    {
    }
}
