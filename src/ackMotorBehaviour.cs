/*
 * Pushes a Rigidbody2D car each frame from two on-screen pedals or the Vertical input axis, then
 * sets an engine sound's pitch from the resulting speed. When an object named gearbox with a
 * gearBehaviour exists, its gear flag picks forward or reverse and braking raises drag. Otherwise,
 * the brake pushes the car backward. The audio source is optional and is checked before each use.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody2D))]
public class ackMotorBehaviour : MonoBehaviour
{
    public float maxSpeed = 100f;
    public float maxSpeedBackward = 50f;
    public float forwardAcceleration = 1500f;
    public float backwardAcceleration = 700f;
    public Vector2 volumeThrottleRange = new Vector2(0.25f, 0.35f);
    public Vector2 pitchThrottleRange = new Vector2(0.5f, 0.6f);
    public float maxThrottlePitch = 2f;
    public float speedGearChange = 5f;
    public float breakDrag = 10f;

    private float speed;
    private throttleBehaviour _inputThrottlePedal;
    private throttleBehaviour _inputBreakPedal;
    private Rigidbody2D _rigidbody;
    private AudioSource _audioEngine;
    private float _throttlePitch;
    private int _gear;
    private gearBehaviour _gearBox;
    private float _startDrag;

    void Start()
    {
        // Applied once at Start, so the accelerations set in the inspector act at 80%.
        forwardAcceleration *= 0.8f;
        backwardAcceleration *= 0.8f;
        _rigidbody = GetComponent<Rigidbody2D>();
        _startDrag = _rigidbody.drag;
        // These two objects are looked up without a null check, so the scene must contain them.
        _inputThrottlePedal = GameObject.Find("throttle").GetComponent<throttleBehaviour>();
        _inputBreakPedal = GameObject.Find("brake").GetComponent<throttleBehaviour>();
        GameObject audioObject = GameObject.Find("audio_throttle");
        if (audioObject != null)
            _audioEngine = audioObject.GetComponent<AudioSource>();
        GameObject gearObject = GameObject.Find("gearbox");
        if (gearObject != null)
            _gearBox = gearObject.GetComponent<gearBehaviour>();
        if (_audioEngine != null)
            _throttlePitch = _audioEngine.pitch;
    }

    void Update()
    {
        motorBehaviour();
    }

    void motorBehaviour()
    {
        if (_gearBox != null)
            gearboxBehaviour();
        else
            pedalBehaviour();
    }

    void gearboxBehaviour()
    {
        // True front, false back.
        float direction = _gearBox.gearFlag ? 1f: -1f;

        float valThrottle = 0f;
        // A nonzero Vertical axis overrides both pedals and feeds the same value to throttle and
        // brake: up gives throttle 1, down gives brake -1. Braking acts only below -0.01, as a
        // pedal with negative set produces.
        if (_inputThrottlePedal != null && Input.GetAxis("Vertical") == 0f)
        {
            valThrottle = _inputThrottlePedal.speed;
        }
        else if (Input.GetAxis("Vertical") != 0f)
        {
            valThrottle = Input.GetAxis("Vertical");
        }

        float valBreak = 0f;
        if (_inputBreakPedal != null && Input.GetAxis("Vertical") == 0f)
        {
            valBreak = _inputBreakPedal.speed;
        }
        else if (Input.GetAxis("Vertical") != 0f)
        {
            valBreak = Input.GetAxis("Vertical");
        }


        if (valThrottle > 0.01f)
        {
            // In reverse gear, the car is pushed along -transform.right and capped at
            // maxSpeedBackward.
            if (direction < 0f)
            {
                _rigidbody.AddForce(transform.right * -backwardAcceleration * Time.deltaTime);
                _rigidbody.velocity = Vector2.ClampMagnitude(_rigidbody.velocity, maxSpeedBackward);
            }
            else
            {
                _rigidbody.AddForce(transform.right * forwardAcceleration * Time.deltaTime * direction);
                _rigidbody.velocity = Vector2.ClampMagnitude(_rigidbody.velocity, maxSpeed);
            }
        }
        
        

        if (valBreak < -0.01f)
        {
            // Drag grows while braking is held, by breakDrag times 5 per second (50 per second at
            // the default 10), and returns to the starting drag on release.
            _rigidbody.drag += breakDrag*Time.deltaTime * 5f;
        }
        else
        {
            _rigidbody.drag = _startDrag;
        }

        speed = _rigidbody.velocity.magnitude;

        engineSound(valThrottle, speedGearChange);
    }

    void pedalBehaviour()
    {
        float valThrottle = 0f;
        if (_inputThrottlePedal != null && Input.GetAxis("Vertical") == 0f)
        {
            valThrottle = _inputThrottlePedal.speed;
        }
        else if (Input.GetAxis("Vertical") != 0f)
        {
            valThrottle = Input.GetAxis("Vertical");
        }

        float valBreak = 0f;
        if (_inputBreakPedal != null && Input.GetAxis("Vertical") == 0f)
        {
            valBreak = _inputBreakPedal.speed;
        }
        else if (Input.GetAxis("Vertical") != 0f)
        {
            valBreak = Input.GetAxis("Vertical");
        }

        // Throttle wins over brake here, and the brake applies a backward force rather than drag,
        // so holding it reverses the car.
        if (valThrottle > 0.01f)
        {
            // Add physic behaviour.
            _rigidbody.AddForce(transform.right * forwardAcceleration * Time.deltaTime);
            // Clamp maximun speed.
            _rigidbody.velocity = Vector2.ClampMagnitude(_rigidbody.velocity, maxSpeed);
        } else if (valBreak < -0.01f)
        {
            // Add physic behaviour.
            _rigidbody.AddForce(transform.right * -backwardAcceleration * Time.deltaTime);
            // Clamp maximun speed.
            _rigidbody.velocity = Vector2.ClampMagnitude(_rigidbody.velocity, maxSpeedBackward);
        }

        // A velocity of approximately zero is set to exactly zero.
        if (Mathf.Approximately(0f, _rigidbody.velocity.magnitude))
        {
            _rigidbody.velocity = Vector2.ClampMagnitude(_rigidbody.velocity, 0f);
        }

        speed = _rigidbody.velocity.magnitude;

        engineSound(valThrottle, speedGearChange);
    }

    void engineSound(float value, float gRange)
    {
        // A new random base pitch is picked on every call. The gear is recomputed when speed
        // reaches gear times gRange, or lies within 0.01 above a multiple of gRange, so it rises
        // at once but drops only on such a frame.
        _throttlePitch = Random.Range(pitchThrottleRange.x, pitchThrottleRange.y);
        float pitchSpan = (maxThrottlePitch - _throttlePitch);
        if (speed % gRange <= 0.01f || gRange * _gear <= speed)
        {
            float vol = Random.Range(volumeThrottleRange.x, volumeThrottleRange.y);
            if (_audioEngine != null)
                _audioEngine.volume = vol;

            _gear = (int)(speed / gRange);
            if (_gear > 0)
            {

                if (_audioEngine != null)
                    _audioEngine.pitch = _throttlePitch + (pitchSpan / 2f);
            }
            else
            {
                if (_audioEngine != null)
                    _audioEngine.pitch = _throttlePitch;
            }
        }

        // Pitch rises linearly with speed within the gear and is clamped between the base pitch
        // and maxThrottlePitch. For example, base 0.5, max 2, gRange 5, gear 1 and speed 7 give
        // 0.5 + 1.5 / 10 * 7 = 1.55.
        if (_audioEngine != null)
            _audioEngine.pitch = Mathf.Clamp(_throttlePitch + (pitchSpan / (gRange * (_gear + 1))) * speed, _throttlePitch, maxThrottlePitch);
    }
}
