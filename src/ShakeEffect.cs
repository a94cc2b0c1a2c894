/*
 * Jitters this transform's local position around a saved origin, either for a set time or until
 * stopped. Each start method saves the current local position, sets an amplitude and a decay rate,
 * and enables the component. Update then offsets the position each frame by a random point in a
 * sphere of radius shakeAmount, and once the timer runs out it restores the position and disables
 * itself.
 */
using UnityEngine;

public class ShakeEffect : MonoBehaviour {

	public float shake;
    public float shakeAmount = 0.7f;	
    public float decreaseFactor = 1.0f;
    public float shakeDefaultValue;
    Vector3 originalPos;
    private bool canShake;
    private bool shakeUnlimited;
	/// <summary>
	/// Disabled at start so Update does no work until a shake is requested.
	/// </summary>
	void Start () {
        this.enabled = false;
	}

    public void EnableShake () 
    {
        // shake starts at shakeDefaultValue 1 and drops by decreaseFactor per second, so this
        // shake lasts 0.5 seconds; the small and lite ones last 0.2 seconds.
        shake = 1f;
        shakeDefaultValue = 1f;
        shakeAmount = 16.0f;
        decreaseFactor = 2.0f;
        originalPos = transform.localPosition;
        shake = shakeDefaultValue;
        this.enabled = true;
        canShake = true;
    }

    public void EnableShake_Small()
    {
        shake = 1f;
        shakeDefaultValue = 1f;
        shakeAmount = 5f;
        decreaseFactor = 5.0f;
        originalPos = transform.localPosition;
        shake = shakeDefaultValue;
        this.enabled = true;
        canShake = true;
    }

    public void EnableLiteShake()
    {
        shake = 1f;
        shakeDefaultValue = 1f;
        shakeAmount = 0.08f;
        decreaseFactor = 5.0f;
        originalPos = transform.localPosition;
        shake = shakeDefaultValue;
        this.enabled = true;
        canShake = true;
    }
    public void ShakeForSomeTime()
    {
        // The last assignment leaves shake at 1, so at decreaseFactor 1 this runs for about one
        // second.
        shake = 100f;
        shakeDefaultValue = 1f;
        shakeAmount = 0.08f;
        decreaseFactor = 1.0f;
        originalPos = transform.localPosition;
        shake = shakeDefaultValue;
        this.enabled = true;
        canShake = true;
    }

    public void ShakeUnlimited()
    {
        shake = 100f;
        shakeDefaultValue = 1f;
        shakeAmount = 0.08f;
        decreaseFactor = 1.0f;
        originalPos = transform.localPosition;
        shake = shakeDefaultValue;
        this.enabled = true;
        canShake = true;
        shakeUnlimited = true;
    }

    public void StopShake() {
        shakeUnlimited = false;
        transform.localPosition = originalPos;
        canShake = false;
        this.enabled = false;
    }

    void Update()
    {
        if (canShake && shake > 0) {
            transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime * decreaseFactor;
            // In unlimited mode the timer is refilled every frame, so only StopShake ends it.
            if (shakeUnlimited) {
                shake = 100f;
            }
        } else {
            shakeUnlimited = false;
            transform.localPosition = originalPos;
            canShake = false;
            this.enabled = false;
        }
    }
}
