/*
 * Controls the input settings menu. Opening it copies InputManager's current settings into the
 * toggles, slider and scheme dropdown, shows the rebind panel of the active scheme and switches to
 * the Menu action map. Closing it switches back to Gameplay and saves scheme, mouse inversion,
 * braking sensitivity and toggle modes to PlayerPrefs. Widget callbacks push each change to
 * InputManager at once. Those changes are only written to PlayerPrefs when the menu closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RebindMenuController : MonoBehaviour
{
    [SerializeField] private GameObject controlMenu;
    public GameObject Menu { get => controlMenu; }
    [SerializeField] private Dropdown schemeDropdown;
    [SerializeField] private SchemeRebindMenu[] rebindMenus;
    
    [Space]
    [SerializeField] private Toggle invertMouseX;
    [SerializeField] private Toggle invertMouseY;
    [SerializeField] private Slider hoverSensitivitySlider;
    [SerializeField] private Toggle toggleBoost;
    [SerializeField] private Toggle toggleBrake;

    /// <summary>
    /// Linear search: the first entry whose name matches wins, and null means no entry has that
    /// name.
    /// </summary>
    private SchemeRebindMenu? GetMenu(string schemeName)
    {
        foreach (var menu in rebindMenus)
        {
            if (menu.schemeName == schemeName)
                return menu;
        }
        return null;
    }
    
    /// <summary>
    /// Exactly one panel ends up active when the name matches an entry; with no match every panel
    /// is hidden.
    /// </summary>
    private void SetSchemeMenu(string schemeName)
    {
        Debug.Log("Scheme set to " + schemeName);
        // Iterate over all rebindable schemes and show only the menu of the given scheme.
        foreach (var menu in rebindMenus)
        {
            if (menu.schemeName == schemeName)
            {
                menu.menu.SetActive(true);
            }
            else
            {
                menu.menu.SetActive(false);
            }
        }
    }

    public void OnToggle()
    {
        // The widgets are refreshed from InputManager on every toggle, so closing saves the values
        // InputManager currently holds.
        invertMouseX.isOn = InputManager.Instance.InvertX;
        invertMouseY.isOn = InputManager.Instance.InvertY;
        hoverSensitivitySlider.value = InputManager.Instance.BrakingMouseSensitivity;
        toggleBoost.isOn = InputManager.Instance.ToggleBoost;
        toggleBrake.isOn = InputManager.Instance.ToggleBrake;
        
        // Set the dropdown to display the current control scheme and update any menus.
        for (var i = 0; i < schemeDropdown.options.Count; i++)
        {
            Debug.Log(schemeDropdown.options[i].text + ", " + InputManager.Instance.CurrentControlScheme);
            // The match is on the displayed option text, so dropdown labels must equal the scheme
            // names. With no match the dropdown keeps its previous index.
            if (schemeDropdown.options[i].text == InputManager.Instance.CurrentControlScheme)
            {
                schemeDropdown.value = i;
                break;
            }
        }
        // Applies whichever option the dropdown now shows, so InputManager and the visible panel
        // agree before the menu opens or closes.
        OnSchemeChanged();
        
        // activeInHierarchy is read after SetActive, so the branch below follows the new state:
        // open means menu input, closed means gameplay input and saving.
        controlMenu.SetActive(!controlMenu.activeInHierarchy);
        if (controlMenu.activeInHierarchy)
        {
            SetSchemeMenu(InputManager.Instance.CurrentControlScheme);
            InputManager.Instance.SetActionMap("Menu");
        }
        else
        {
            InputManager.Instance.SetActionMap("Gameplay");
            PlayerPrefs.SetString("controlScheme", InputManager.Instance.CurrentControlScheme);
            PlayerPrefs.SetInt("invertMouseX", invertMouseX.isOn ? 1 : 0);
            PlayerPrefs.SetInt("invertMouseY", invertMouseY.isOn ? 1 : 0);
            PlayerPrefs.SetFloat("brakingMouseSensitivity", hoverSensitivitySlider.value);
            PlayerPrefs.SetInt("toggleBoost", toggleBoost.isOn ? 1 : 0);
            PlayerPrefs.SetInt("toggleBrake", toggleBrake.isOn ? 1 : 0);
            // Writes the preferences set above to storage now rather than waiting for the
            // application to quit.
            PlayerPrefs.Save();
        }
    }

    public void OnSchemeChanged()
    {
        // The dropdown value is an index into its options, so the option's text is the scheme name
        // passed on.
        var newScheme = schemeDropdown.options[schemeDropdown.value].text;
        SetScheme(newScheme);
    }

    private void SetScheme(string scheme)
    {
        InputManager.Instance.SetScheme(scheme);
        SetSchemeMenu(scheme);
    }

    public void OnToggleInvertMouseX() => InputManager.Instance.SetInvertMouseX(invertMouseX.isOn);
    public void OnToggleInvertMouseY() => InputManager.Instance.SetInvertMouseY(invertMouseY.isOn);
    public void OnHoverMouseSensitivityChange() => InputManager.Instance.SetHoverMouseSensitivity(hoverSensitivitySlider.value);
    public void OnToggleToggleBoost() => InputManager.Instance.SetToggleBoost(toggleBoost.isOn);
    public void OnToggleToggleBrake() => InputManager.Instance.SetToggleBrake(toggleBrake.isOn);
}

/// <summary>
/// Pairs a scheme name with its rebind panel. It is serializable so the array can be filled in the
/// inspector.
/// </summary>
[System.Serializable]
public struct SchemeRebindMenu
{
    public string schemeName;
    public GameObject menu;
}
