/*
 * Holds inspector references for a tuning panel: display toggles, level and gem input fields, and
 * sliders with labels for camera position, rotation and field of view. It also refers to scene
 * objects, materials, a light, and a colour picker with swatch images. Its only behaviour here is
 * Start, which registers the first instance and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreativeTestApp : MonoBehaviour
{
	public static CreativeTestApp instance;

	private Vector3 cameraDefaultPos = new Vector3(0f, 8.9f, -16.84f);

	private Vector3 cameraDefaultRot = new Vector3(35f, 0f, 0f);

	public bool isCreativeWorkOn;

	public bool isNewColorSet;

	public GameObject ScoreObj;

	public GameObject GemsObj;

	public GameObject LevelNumberObj;

	public Toggle ScoreToggle;

	public Toggle GemsToggle;

	public Toggle LevelNumberToggle;

	public Toggle LevelDotsToggle;

	public InputField LevelNumberField;

	public InputField SubLevelNumberField;

	public InputField GemsField;

	public GameObject SmallPopup;

	public GameObject CameraPopup;

	public GameObject TowerColorPopup;

	public GameObject SmallPopupUpBtnObj;

	/// <summary>
	/// One slider per axis for camera position and rotation, each paired with a text label below.
	/// </summary>
	public Slider xCameraPosSlider;

	public Slider yCameraPosSlider;

	public Slider zCameraPosSlider;

	public Slider xCameraRotSlider;

	public Slider yCameraRotSlider;

	public Slider zCameraRotSlider;

	public Slider cameraFieldOfViewSlider;

	public Text xCameraPosText;

	public Text yCameraPosText;

	public Text zCameraPosText;

	public Text xCameraRotText;

	public Text yCameraRotText;

	public Text zCameraRotText;

	public Text cameraFieldOfViewText;

	public Camera mainCamera;

	public Toggle WaterToggle;

	public Toggle RocksToggle;

	public Toggle FogToggle;

	public Toggle GroundToggle;

	public Toggle BossLevelTextToggle;

	public Toggle PlayerToggle;

	public Toggle PowerBtnToggle;

	public Toggle GiftBoxToggle;

	public Toggle FeverToggle;

	public Toggle SplashToggle;

	public Toggle NearMissToggle;

	public Dropdown ThemeSelectorDropDown;

	public GameObject WaterObj;

	public GameObject GroundObj;

	public GameObject PlayerObj;

	public GameObject PlayerBarObj;

	public GameObject[] RocksObjArray;

	public Text TowerValueText;

	public Text ThemeValueText;

	public int towerCounter;

	public int themeCounter;

	public Material WaterMat;

	public Material GroundMat;

	public Material ColliderMat;

	public Material PlayerMat;

	public Material PlayerBallMat;

	public Light DirectionalLight;

	/// <summary>
	/// Colour picker paired with the swatch images that follow, one each for stacks, background,
	/// water, ball, light, obstacle, ground and player.
	/// </summary>
	public ColorPicker PickerObj;

	public Image Stack1Image;

	public Image Stack2ValueImage;

	public Image BackgroundImageValueImage;

	public Image WaterImageValueImage;

	public Image BallImageValueImage;

	public Image LightValueImage;

	public Image ObstacleValueImage;

	public Image GroundValueImage;

	public Image PlayerValueImage;

	public bool isCameraMoved;

	public int subLevelCount;

	/// <summary>
	/// The object starts hidden; instance keeps the first copy that starts, and later copies do not
	/// replace it.
	/// </summary>
	private void Start()
	{
		if (instance == null)
		{
			instance = this;
		}
		gameObject.SetActive(false);
	}
}
