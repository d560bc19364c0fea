/*
 * Base for screens and dialogs handled by NavigationManager, which registers each one and calls
 * its OnNavigatedTo and OnNavigatedFrom hooks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NavigationElement : MonoBehaviour
{
    public GameObject selectedObject;

    protected NavigationManager navigationManager;

    private GraphicRaycaster graphicRaycaster;

    // PUBLIC

    public void Register(NavigationManager navigationManager)
    {
        this.navigationManager = navigationManager;
        // BlockRaycasts uses this, so the element's GameObject needs a GraphicRaycaster.
        this.graphicRaycaster = GetComponent<GraphicRaycaster>();
    }

    public void GoBack()
    {
        if (navigationManager.IsDialogOpen())
        {
            navigationManager.CloseCurrentDialog();
        }
        else
        {
            navigationManager.GoBack();
        }
    }

    public void BlockRaycasts(bool value)
    {
        // True enables the raycaster so the element takes clicks; false disables it.
        graphicRaycaster.enabled = value;
    }
    
    public virtual void OnNavigatedTo(params object[] args)
    {
        if (selectedObject != null)
        {
            // Gives keyboard and gamepad focus to the chosen object on every arrival.
            EventSystem.current.SetSelectedGameObject(selectedObject);
        }
    }
    
    public virtual void OnNavigatedFrom()
    {

    }
}
