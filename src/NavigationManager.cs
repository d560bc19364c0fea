/*
 * Keeps screens and dialogs by GameObject name and moves between them. In Window mode one current
 * window is kept and back is never possible; otherwise screens form a stack where forward pushes
 * and back pops. One dialog at a time can sit above the current screen and take all clicks while
 * open. Elements are registered in Awake, so the landing screen opened in Start and later Navigate
 * calls can find them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class NavigationManager : MonoBehaviour
{
    public NavigationType type;
    public string windowNameLanding;
    public string dialogNameQuit;

    public NavigationElement[] navigationElements;

    /// <summary>
    /// These three flags are set from code, such as a screen turning off back navigation while it
    /// is shown.
    /// </summary>
    [HideInInspector]
    public bool showQuitDialog = true;

    [HideInInspector]
    public bool canCloseDialog = true;

    [HideInInspector]
    public bool canGoBack = true;

    public KeyCode keyBack = KeyCode.Escape;

    private Dictionary<string, NavigationElement> registeredElements = new Dictionary<string, NavigationElement>();
    private Stack<NavigationElement> navigationStack = new Stack<NavigationElement>();

    private NavigationElement currentDialog;
    private NavigationElement currentWindow;

    // MONO

    void Awake()
    {
        foreach (NavigationElement navigationElement in navigationElements)
        {
            // Dictionary.Add throws on a duplicate key, so each element needs a unique GameObject
            // name.
            registeredElements.Add(navigationElement.name, navigationElement);
            navigationElement.Register(this);
        }
    }

    void Start()
    {
        if ((windowNameLanding != null) && (windowNameLanding.Length > 0))
        {
            Navigate(windowNameLanding);
        }
    }

    void Update()
    {
        // Back key order: close an open dialog, else go back, else offer the quit dialog; when
        // canGoBack is false and back is possible, nothing happens.
        if (Input.GetKeyDown(keyBack))
        {
            if (IsDialogOpen())
            {
                CloseCurrentDialog();
            }
            else if (CanGoBack())
            {
                GoBack();
            }
            else if ((dialogNameQuit != null) && (dialogNameQuit.Length > 0) && showQuitDialog)
            {
                ShowDialog(dialogNameQuit);
            }
        }
    }

    // PUBLIC

    public void Navigate(string name, params object[] args)
    {
        // A null or empty name means go back rather than to a named element.
        bool pushToStack = (name != null) && (name.Length > 0);

        // An unregistered name, or back with nothing below the current element, changes nothing.
        if (pushToStack ? !registeredElements.ContainsKey(name) : !CanGoBack())
        {
            return;
        }

        try
        {
            NavigationElement currentNavigationElement = null;
            if (type == NavigationType.Window)
            {
                currentNavigationElement = currentWindow;
            }
            else if (navigationStack.Count > 0)
            {
                // Going forward leaves the current element on the stack; going back pops it. E.g.
                // with stack [Title, Worlds], Navigate(null) pops Worlds, calls its
                // OnNavigatedFrom, then enters Title.
                currentNavigationElement = pushToStack ? navigationStack.Peek() : navigationStack.Pop();
            }

            if (currentNavigationElement != null)
            {
                currentNavigationElement.OnNavigatedFrom();
            }
        }
        catch (Exception ex) { }

        // An exception from the leaving element is swallowed, so the next one is still entered.
        try
        {
            NavigationElement nextNavigationElement = null;
            if (type == NavigationType.Window)
            {
                nextNavigationElement = registeredElements[name];
            }
            else
            {
                nextNavigationElement = pushToStack ? registeredElements[name] : navigationStack.Peek();
            }

            nextNavigationElement.OnNavigatedTo(args);

            // The push happens after OnNavigatedTo, so during that call GetCurrentWindow still
            // returns the previous element, and an element whose OnNavigatedTo throws is not
            // recorded. Navigating to an element already on the stack pushes it again.
            if (pushToStack)
            {
                if (type == NavigationType.Window)
                {
                    currentWindow = nextNavigationElement;
                }
                else
                {
                    navigationStack.Push(nextNavigationElement);
                }
            }
        }
        catch (Exception ex) { }
    }

    public bool CanGoBack()
    {
        if (type == NavigationType.Window)
        {
            return false;
        }
        else
        {
            return ((navigationStack != null) && (navigationStack.Count > 1));    
        }
    }
    
    public void GoBack()
    {
        if (!canGoBack)
        {
            return;
        }
        
        Navigate(null);
    }

    public NavigationElement GetCurrentWindow()
    {
        if (type == NavigationType.Window)
        {
            return currentWindow;
        }
        else
        {
            return ((navigationStack != null) && (navigationStack.Count > 0)) ? navigationStack.Peek() : null;
        }
    }

    public NavigationElement GetWindow(string name)
    {
        return registeredElements.ContainsKey(name) ? registeredElements[name] : null;
    }

    public void ShowDialog(string name, params object[] args)
    {
        if (IsDialogOpen())
        {
            return;
        }

        if (!registeredElements.ContainsKey(name))
        {
            return;
        }

        // The dialog is not pushed, so the screen stack underneath is untouched.
        currentDialog = registeredElements[name];
        currentDialog.OnNavigatedTo(args);

        foreach (KeyValuePair<string, NavigationElement> entry in registeredElements)
        {
            NavigationElement navigationElement = entry.Value;
            // Only the dialog keeps its raycaster, blocking clicks on every other registered
            // element.
            navigationElement.BlockRaycasts(navigationElement == currentDialog);
        }
    }

    public void CloseCurrentDialog()
    {
        if (!canCloseDialog)
        {
            return;
        }

        if (!IsDialogOpen())
        {
            return;
        }

        foreach (KeyValuePair<string, NavigationElement> entry in registeredElements)
        {
            NavigationElement navigationElement = entry.Value;
            // Restores clicks on every registered element.
            navigationElement.BlockRaycasts(true);
        }

        currentDialog.OnNavigatedFrom();
        // Cleared after the callback, so IsDialogOpen is still true inside OnNavigatedFrom.
        currentDialog = null;
    }

    public bool IsDialogOpen()
    {
        return currentDialog != null;
    }

    public NavigationElement GetCurrentDialog()
    {
        return currentDialog;
    }
}
