using UnityEngine;

// Ball Screen
/// <summary>
/// This script is attached to SkinsScreenCanvas object, It is inactive in the scene, only activate when player  
///  click on the ball button from menu and handle the whole funcionality of skin screen.
/// </summary>
public class SkinScreen : MonoBehaviour
{
    public static SkinScreen instance;

    public GameObject RingObj;
    public GameObject CanvasObj;
    public GameObject TankObj;
    public GameObject HudManager;
    public GameObject LeftBtnObj;
    public GameObject RightBtnObj;

    int counter;


    // Use this for initialization
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        gameObject.SetActive(false);
    }


    /// <summary>
    /// this function call to enable/disable skin screen
    /// </summary>
    public void EnableScreen(bool _isEnable)
    {
        gameObject.SetActive(_isEnable);
        RingObj.SetActive(!_isEnable);
        CanvasObj.SetActive(!_isEnable);
        TankObj.SetActive(!_isEnable);
        HudManager.SetActive(!_isEnable);

        if (_isEnable)
        {
            // Starts from the skin currently in use.
            counter = StackManager.instance.stackSkinsCounter;

            SetLeftRightBtn();

            // Shows the tower with a fixed 10 as its second value while browsing.
            StackManager.instance.AssignCurrentTower(counter, 10);
        }
    }

    /// <summary>
    /// this function call on left button click
    /// </summary>
    public void LeftBtn()
    {
        counter--;

        SetLeftRightBtn();

        GenerateSelectedTower();
    }


    /// <summary>
    /// this function call on right button click
    /// </summary>
    public void RightBtn()
    {

        counter++;

        SetLeftRightBtn();

        GenerateSelectedTower();
    }


    /// <summary>
    /// this function call to set left and right btn
    /// </summary>
    private void SetLeftRightBtn()
    {
        // Clamps counter to the valid range so the arrow buttons and the index passed on stay in
        // step.
        if (counter <= 0)
        {
            counter = 0;
            LeftBtnObj.SetActive(false);
            RightBtnObj.SetActive(true);
            return;
        }

        if (counter >= StackManager.instance.StackTowerArray.Length - 1)
        {
            counter = StackManager.instance.StackTowerArray.Length - 1;
            RightBtnObj.SetActive(false);
            LeftBtnObj.SetActive(true);
        }
        else
        {
            RightBtnObj.SetActive(true);
            LeftBtnObj.SetActive(true);
        }
    }


    /// <summary>
    /// this function call to generate selected tower
    /// </summary>
    void GenerateSelectedTower()
    {
        StackManager.instance.AssignCurrentTower(counter, 10);
    }


    /// <summary>
    /// this function call on back btn
    /// </summary>
    public void BackBtn()
    {
        // Ignores repeated back presses during the 2 second return delay.
        if (IsInvoking("EnableMenu"))
            return;

        LeftBtnObj.SetActive(false);
        RightBtnObj.SetActive(false);

        // Restores the equipped skin with the current pattern's hit value before the menu comes
        // back.
        StackManager.instance.AssignCurrentTower(StackManager.instance.stackSkinsCounter, LevelManager.instance.HitValuesArray[LevelManager.instance.currentPatternNo]);

        Invoke("EnableMenu", 2);
    }

    void EnableMenu()
    {
        EnableScreen(false);
        Menu.instance.EnableObj(true);
    }
}
