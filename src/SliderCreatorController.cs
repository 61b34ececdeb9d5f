/*
 * Builds the skin-selection slider from a prefab and fills it with every skin from SkinsManager.
 * CreateSlider instantiates the slider only once, but reloads the skin list and reselects the
 * current skin on every call. Show and Hide forward to the created slider, so CreateSlider must
 * run first, either on Awake through createOnAwake or by an explicit call.
 */
using System.Collections.Generic;
using UnityEngine;

public class SliderCreatorController : MonoBehaviour
{
    public GameObject sliderPrefab;
    public Transform sliderContainer;
    public bool createOnAwake;

    public SliderSettings sliderSettings = new SliderSettings();

    private SliderController sliderCtrl;
    
    private List<Skin> skins;
    
    public SliderController SliderCtrl { get { return sliderCtrl; } }

    void Awake()
    {
        if (createOnAwake)
        {
            CreateSlider(); // Create slider on awake
        }
    }

    // Create the slider item and show its content
    public void CreateSlider()
    {
        if (sliderCtrl == null)
        {
            // The new slider is placed under the container with zero local position and unit
            // scale, then configured from sliderSettings.
            GameObject slider = Instantiate(sliderPrefab);
            
            slider.transform.SetParent(sliderContainer);
            slider.transform.localPosition = Vector3.zero;
            slider.transform.localScale = Vector3.one;

            sliderCtrl = slider.GetComponent<SliderController>();
            sliderCtrl.Configure(sliderSettings);
        }

        InitSkins();
        ShowContent();
    }

    private void InitSkins()
    {
        // A List<Skin> cannot be passed as a List<IItemToBuy> because generic lists are invariant,
        // so the skins are copied one by one, keeping their order.
        List<IItemToBuy> items = new List<IItemToBuy>();
        
        skins = SkinsManager.Instance.GetSkins();
        
        for (int i = 0; i < skins.Count; i++)
        {
            Skin skin = skins[i];
            items.Add(skin);
        }

        sliderCtrl.Init(items);
    }

    public void ShowContent()
    {
        // Selects the item at the index SkinsManager reports as selected, before the slider is
        // shown.
        sliderCtrl.SelectItem(SkinsManager.Instance.GetSelectedSkinIndex());
        sliderCtrl.Show();
    }

    public void Show()
    {
        sliderCtrl.Show();
    }

    public void Hide()
    {
        sliderCtrl.Hide();
    }
}
