/*
 * Loading overlay driven by its Animator: ShowLoadPanel only activates it, ShowLoading also
 * triggers Show, HideLoading triggers Hide, and LoadDone deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelLoadingController : MonoBehaviour
{
    private Animator animator;

    // Use this for initialization
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
    }

    public void LoadDone()
    {
        gameObject.SetActive(false);
    }

    public void ShowLoadPanel()
    {
        gameObject.SetActive(true);
    }

    public void ShowLoading()
    {
        gameObject.SetActive(true);
        animator.SetTrigger("Show");
    }

    public void HideLoading()
    {        
        animator.SetTrigger("Hide");
    }
}
