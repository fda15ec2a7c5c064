/*
 * Drives the player's car each frame of a running race. It reads steering from buttons or tilt,
 * moves the car forward at v and sideways within the lanes, then recycles scenery and traffic
 * ahead of the car. A crash ends the race through GameManager.GameOver and skips the rest of the
 * frame, while passing close to a traffic car at speed feeds GameManager's combo counters. Pickups
 * use the same hit box as crashes, and in game mode 2 a countdown ends the race when it reaches
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's car. While the race moves it drives forward at v km/h and steers within the lanes,
/// recycles traffic and scenery ahead so the road never ends, and handles crashes, close overtakes and
/// the boost and time pickups.
/// </summary>
public class MoveCar : MonoBehaviour
{
    public static MoveCar instance;

    public float v = 20;
    public int Acce_input;
    public float LeftSkidVol;
    public float RightSkidVol;

    public GameObject[] City;
    public GameObject[] TrafficCar;

    public GameObject car;
    public GameObject wheels;
    public Rigidbody rb;
    public GameObject[] BodyParts;
    public Renderer Gloves;
    public GameObject BoostParticle;

    public float TiltSensitivity = 3;
    // A traffic car closer than CrashWidth across and CrashLength along is a crash.
    public float CrashWidth = 1.2f;
    public float CrashLength = 4;
    public float CloseOvertakeWidth = 2.5f;
    public float ComboWindow = 3;
    public float TrafficBehind = 30;
    public float CityLength = 200;
    public float TimeAttackTime = 60;
    public float TimeIncrease = 20;

    /// <summary>
    /// The last along-road gap to each traffic car, used to notice a car going from ahead to level
    /// or behind.
    /// </summary>
    private Dictionary<GameObject, float> lastGap;

    void Awake()
    {
        instance = this;
        lastGap = new Dictionary<GameObject, float>();
    }

    void Start()
    {
        foreach (GameObject part in BodyParts)
        {
            part.SendMessage("OnSetColor", Constant.BikeBodyColor, SendMessageOptions.DontRequireReceiver);
        }
        Gloves.material.mainTexture = Constant.GlovesSprite;
    }

    void Update()
    {
        // Only the car GameManager races (MC) drives; one spawned by CarSelection stands for the camera.
        GameManager gm = GameManager.instance;
        // The car only acts while it is GameManager's MC and the race state is move.
        if (gm == null || gm.MC != this || gm.presentstate != GameManager.PlayerStates.move)
        {
            return;
        }

        float steer;
        if (Constant.Controle == 1)
        {
            steer = gm.moveLeft ? -1 : gm.moveRight ? 1 : 0;
        }
        else
        {
            // Example: acceleration.x of 0.2 gives steer 0.6; anything past about 0.34 either way
            // clamps to ±1.
            steer = Mathf.Clamp(Input.acceleration.x * TiltSensitivity, -1, 1);
        }
        // The skid volume equals the steering strength, whichever side it is on.
        LeftSkidVol = steer < 0 ? -steer : 0;
        RightSkidVol = steer > 0 ? steer : 0;
        SoundMAnager.instance.skidSound_Aud.volume = LeftSkidVol + RightSkidVol;

        Vector3 pos = transform.position;
        // v is in km/h; dividing by 3.6 gives metres per second, so v 72 moves 20 units a second
        // when unitConversion is 1.
        pos.z += v / 3.6f * gm.unitConversion * Time.deltaTime;
        pos.x = Mathf.Clamp(pos.x + steer * Constant.HandlingLimit * Time.deltaTime, Lane(gm, -1), Lane(gm, 1));
        transform.position = pos;

        Scenery(pos);
        // A crash ends the frame before pickups or the countdown are checked.
        if (Traffic(gm, pos))
        {
            return;
        }
        // A pickup counts only while it is in a loaded scene, and it is destroyed when reached.
        if (gm.BoostPrefab != null && gm.BoostPrefab.scene.IsValid() && Reached(gm.BoostPrefab, pos))
        {
            PlayerPrefs.SetFloat("nose", gm.totalBoost + 1);
            gm.SetAllBtnS();
            Destroy(gm.BoostPrefab);
        }
        if (gm.GameMode == 2)
        {
            if (gm.TimeIncreseObj != null && gm.TimeIncreseObj.scene.IsValid() && Reached(gm.TimeIncreseObj, pos))
            {
                TimeAttackTime += TimeIncrease;
                Destroy(gm.TimeIncreseObj);
            }
            TimeAttackTime -= Time.deltaTime;
            // The display rounds up and never goes below zero: 0.3 seconds left shows 1.
            gm.TimeForTimeAttacText.text = Mathf.CeilToInt(System.Math.Max(TimeAttackTime, 0)).ToString();
            if (TimeAttackTime <= 0)
            {
                gm.GameOver(0);
            }
        }
    }

    // side -1: the leftmost lane, 1: the rightmost.
    float Lane(GameManager gm, int side)
    {
        // Starts from the first lane, so the lane list must not be empty.
        float x = gm.Trafiic_X_Pos[0];
        foreach (float lane in gm.Trafiic_X_Pos)
        {
            x = side < 0 ? System.Math.Min(x, lane) : System.Math.Max(x, lane);
        }
        return x;
    }

    bool Reached(GameObject obj, Vector3 pos)
    {
        Vector3 p = obj.transform.position;
        // Hits when the centres are under CrashWidth apart across and under CrashLength apart
        // along the road.
        return Mathf.Abs(p.x - pos.x) < CrashWidth && Mathf.Abs(p.z - pos.z) < CrashLength;
    }

    void Scenery(Vector3 pos)
    {
        foreach (GameObject piece in City)
        {
            Vector3 p = piece.transform.position;
            if (p.z + CityLength < pos.z)
            {
                // A piece more than CityLength behind jumps forward by the total length of all
                // pieces: with three 200-unit pieces, the one at z 0 moves to 600 once the car
                // passes z 200.
                piece.transform.position = new Vector3(p.x, p.y, p.z + CityLength * City.Length);
            }
        }
    }

    /// <summary>True when the car crashed this frame.</summary>
    bool Traffic(GameManager gm, Vector3 pos)
    {
        // The farthest z among traffic and the car, the base for placing recycled cars.
        float farthest = pos.z;
        foreach (GameObject other in TrafficCar)
        {
            farthest = System.Math.Max(farthest, other.transform.position.z);
        }
        foreach (GameObject other in TrafficCar)
        {
            Vector3 p = other.transform.position;
            float dz = p.z - pos.z;
            float dx = Mathf.Abs(p.x - pos.x);
            if (dz < -TrafficBehind)
            {
                // A car more than TrafficBehind behind is moved 80 units past the farthest one,
                // and farthest is updated, so several recycled in one frame end up 80 apart.
                farthest = PlaceAhead(gm, other, farthest);
            }
            else if (dx < CrashWidth && Mathf.Abs(dz) < CrashLength)
            {
                // The car hit is moved ahead first; GameOver gets 2 in game mode 3 and 1
                // otherwise.
                PlaceAhead(gm, other, farthest);
                gm.GameOver(gm.GameMode == 3 ? 2 : 1);
                return true;
            }
            else
            {
                // A close overtake needs the car to have been ahead last frame and to be level or
                // behind now, within CloseOvertakeWidth across, at v of 100 or more.
                if (lastGap.TryGetValue(other, out float before) && before > 0 && dz <= 0 && dx < CloseOvertakeWidth && v >= 100)
                {
                    CloseOvertake(gm);
                }
                lastGap[other] = dz;
            }
        }
        return false;
    }

    float PlaceAhead(GameManager gm, GameObject other, float farthest)
    {
        Vector3 p = other.transform.position;
        float z = farthest + 80;
        other.transform.position = new Vector3(gm.Trafiic_X_Pos[Random.Range(0, gm.Trafiic_X_Pos.Count)], p.y, z);
        // The gap entry is dropped so the moved car's old gap cannot count as an overtake.
        lastGap.Remove(other);
        return z;
    }

    void CloseOvertake(GameManager gm)
    {
        if (!gm.Combo_flag)
        {
            // The combo label animation restarts only when no combo is already running.
            gm.ComboLabel.GetComponent<Animator>().enabled = true;
            gm.ComboLabel.GetComponent<Animator>().Play("LeftSideElementEnable", -1, 0);
        }
        gm.totalCombo++;
        gm.Combo++;
        gm.Combo_flag = true;
        // Each overtake resets the combo timer to the full window.
        gm.ComboTime = ComboWindow;
        gm.ComboX_text.text = "x" + gm.Combo;
    }

    public void EnginSound()
    {
        if (PlayerPrefs.GetInt("Sound", 0) == 0)
        {
            SoundMAnager.instance.EnginSound.Play();
        }
    }

    public void playBoostParticleEffect()
    {
        BoostParticle.SetActive(true);
    }

    public void stopBoostParticleEffect()
    {
        BoostParticle.SetActive(false);
    }
}
