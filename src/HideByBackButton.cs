/*
 * Hides its own GameObject and activates _gameObjectToShow when Escape is pressed or BackButton is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideByBackButton : MonoBehaviour {

    [SerializeField] private GameObject _gameObjectToShow;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButton();
        }
    }

    public void BackButton()
    {
        gameObject.SetActive(false);
        _gameObjectToShow.SetActive(true);
    }
}
