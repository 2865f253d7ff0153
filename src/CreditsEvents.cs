/*
 * Wires the credits screen's ReturnButton, found by name in the UI document, so that clicking it
 * loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class CreditsEvents : MonoBehaviour
{
    [SerializeField]
    private UIDocument uiDocument;

    [SerializeField]
    private Button returnButton;
    
    private void Awake()
    {
        returnButton = uiDocument.rootVisualElement.Q("ReturnButton") as Button;
        returnButton.RegisterCallback<ClickEvent>(OnClickReturnButton);
    }
    
    public void OnClickReturnButton(ClickEvent evt) {
        SceneManager.LoadScene("Menu");
    }
}
