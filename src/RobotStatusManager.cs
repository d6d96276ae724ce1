/*
 * Shows a robot's status on screen. Setting PrimaryStatus switches off the old status's effects
 * and switches on the new one's through ApplyPrimaryEffect. SecondaryStatus moves the robot
 * between field and sky through its team. Update animates the effects that change over time:
 * disintegration after death, jitter while paralyzed and a grayscale fade while off. Most effects
 * toggle named child objects or sprite effect components found under this object.
 */
using UnityEngine;
public class RobotStatusManager : MonoBehaviour
{
    private RobotStatus _primaryStatus;
    private RobotStatus _secondaryStatus;
    public RobotStatus PrimaryStatus
    {
        get { return _primaryStatus; }
        set {
			// ApplyPrimaryEffect reads _primaryStatus, so the order matters: disable the old
			// status, store the new one, then enable it.
			ApplyPrimaryEffect(false);
			_primaryStatus = value;
			ApplyPrimaryEffect(true);
		}
    }
    public RobotStatus SecondaryStatus
    {
        get { return _secondaryStatus; }
        set {
            // Setting OutOfField sends the robot to the sky even if it is already out. Leaving
            // OutOfField for any other value sends it back to the field.
            if (value == RobotStatus.OutOfField)
                MyRobot.MyTeam.SendRobotToSky();
            else if (_secondaryStatus == RobotStatus.OutOfField)
                MyRobot.MyTeam.SendRobotToField();

            _secondaryStatus = value;
        }
    }

    float _TimerDesintegration;
    float _TimerGrayscale;


    Vector3 _originPosition;
    string _lastAnimationName;

    Robot _robot;

    /// <summary>
    /// Looks up the Robot component on first use and caches it.
    /// </summary>
    Robot MyRobot
    {
        get
        {
            if (_robot == null)
                _robot = GetComponent<Robot>();
            return _robot;
        }
    }

    void Update()
    {
        // Disintegration rises by 0.5 per second and is clamped, so it reaches 1 two seconds after
        // death.
        if (MyRobot.IsDead && _TimerDesintegration < 1)
        {
            _TimerDesintegration += Time.deltaTime * 0.5f;
            if (_TimerDesintegration > 1)
                _TimerDesintegration = 1;

            var Particles = gameObject.GetComponentsInChildren<EasySprite_DesintegrationFX>();
            foreach (var Particle in Particles)
            {
                Particle.Desintegration = _TimerDesintegration;
            }
        }
        if (_primaryStatus == RobotStatus.Paralyzed)
        {
            // Jitters the robot within 0.01 units of the position saved when paralysis started.
            transform.position = _originPosition + Random.insideUnitSphere * 0.01f;
        }
        // Grayscale ramps from 0 to 1 over one second. SetOffEffect resets the timer every time
        // Off is set or cleared.
        if (_primaryStatus == RobotStatus.Off && _TimerGrayscale < 1)
        {
            _TimerGrayscale += Time.deltaTime;
            if (_TimerGrayscale > 1)
                _TimerGrayscale = 1;
            var Particles = gameObject.GetComponentsInChildren<EasySprite_GrayScale>();
            foreach (var Particle in Particles)
            {
                Particle._EffectAmount = _TimerGrayscale;
            }
        }
    }

    public void ApplyPrimaryEffect(bool Value)
    {
        switch (_primaryStatus)
        {
            case RobotStatus.Frozen:
				SetFrostEffect(Value);
				break;
            case RobotStatus.Overheated:
				SetHeatEffect(Value);
				break;
            case RobotStatus.Paralyzed:
				SetParalizedEffect(Value);
				break;
            case RobotStatus.Off:
				SetOffEffect(Value);
				break;
            case RobotStatus.Paused:
				SetPausedEffect(Value);
				break;
            case RobotStatus.Chilled:
				SetChilledEffect(Value);
				break;
            case RobotStatus.Infected:
				SetInfectedEffect(Value);
				break;
            case RobotStatus.BadlyInfected:
				SetBadlyInfectedEffect(Value);
				break;
            case RobotStatus.OilLeaking:
				SetOilLeakingEffect(Value);
				break;
            case RobotStatus.Dead:
				SetDeathEffect(Value);
				break;
		}

		// The sound plays only when a status is applied, not when it is removed.
		if(Value)
        {
			//play the status effect sound for each status effect
						StatusSoundManager.Instance.PlaySound(_primaryStatus);
        }

	}

    /// <summary>
    /// Freezing makes the robot static, gives each iced effect a random strength between 0.15 and
    /// 0.25, and hides fire effects until thawed.
    /// </summary>
    void SetFrostEffect(bool value)
    {
        MyRobot.SetRobotAsStatic(value);

        transform.DeepSetActive("ColdSmoke", value);

        var Particles = gameObject.GetComponentsInChildren<EasySprite_IcedFX>();
        foreach (var Particle in Particles)
        {
            Particle.enabled = value;

            Particle.Iced = Random.Range(0.15f, 0.25f);
        }
        var Fires = transform.GetComponentsInChildren<EasySprite_Fire>();
        foreach (var Particle in Fires)
        {
            Particle.enabled = !value;
            Particle.GetComponent<SpriteRenderer>().enabled = !value;
        }
    }

    void SetHeatEffect(bool value)
    {
        transform.DeepSetActive("OverheatSmoke", value);
        var Particles = gameObject.GetComponentsInChildren<EasySprite_BurningFX>();
        foreach (var Particle in Particles)
        {
            Particle.enabled = value;

            // Each burning effect gets its own random color value between 0.6 and 1.5.
            Particle.Colors = Random.Range(0.6f, 1.5f);
        }
    }

    void SetParalizedEffect(bool value)
    {
        transform.ChildSetActive("Offset/Paralized", value);

        MyRobot.robotAnimation.animator.enabled = !value;
        // The jitter center is a fixed spot for robots under Team_Local or Team_Remote, and the
        // current position otherwise. Clearing paralysis snaps the robot back to it.
        if (value)
        {
            if (transform.parent.name.Equals("Team_Local"))
            {
                _originPosition = new Vector3(-4.5f, -3, 0);
            }
            else if (transform.parent.name.Equals("Team_Remote"))
            {
                _originPosition = new Vector3(4.5f, -3, 0);
            }else
            {
                _originPosition = transform.position;
			}
        }
        else
        {
            transform.position = _originPosition;
        }
    }

    void SetOffEffect(bool value)
    {
        transform.DeepSetActive("robotLight", !value);

        // The animator stays off for dead robots, both when this status is applied and when it is
        // removed.
        MyRobot.robotAnimation.animator.enabled = !MyRobot.IsDead;
        if (value)
            MyRobot.robotAnimation.PlayTransitionAnimation(AnimatorParameters.Die.ToString());
        else
        {
            if (!MyRobot.IsDead)
                MyRobot.robotAnimation.PlayCrossFadeAnimation("Idle", 0.75f);
        }

        _TimerGrayscale = 0;

        var Datas = gameObject.GetComponentsInChildren<EasySprite_GrayScale>();
        foreach (var Particle in Datas)
        {
            Particle.enabled = value;
        }
    }

    /// <summary>
    /// Update ramps grayscale only for Off, so these grayscale components keep the amount they last
    /// had.
    /// </summary>
    void SetPausedEffect(bool value)
    {
        MyRobot.robotAnimation.animator.enabled = !value;

        var Datas = gameObject.GetComponentsInChildren<EasySprite_GrayScale>();
        foreach (var Particle in Datas)
        {
            Particle.enabled = value;
        }
    }

    void SetChilledEffect(bool value)
    {
        transform.DeepSetActive("robotLight", !value);

        // Slows both the robot's and its shadow's animation to 30%, so the shadow must already
        // exist.
        MyRobot.robotAnimation.animator.speed = value ? 0.3f : 1f;
        MyRobot.shadowManager.myShadow.shadowAnimator.speed = value ? 0.3f : 1f;
        transform.ChildSetActive("Offset/ChilledSmoke", value);

        var Particles = gameObject.GetComponentsInChildren<EasySprite_ColorRGB>();
        foreach (var Particle in Particles)
        {
            Particle.enabled = value;
        }
    }

    void SetInfectedEffect(bool value)
    {
        transform.ChildSetActive("Offset/MatrixEffect", value);

        if (transform.GetChild("Offset/MatrixEffect/FrontParticles") != null)
        {
            var frontEmission = transform.GetChild("Offset/MatrixEffect/FrontParticles").GetComponent<ParticleSystem>();
            var backEmission = transform.GetChild("Offset/MatrixEffect/BackParticles").GetComponent<ParticleSystem>();

            // Rates are set even when the effect is switched off. BadlyInfected uses the same
            // particles with higher rates, 5 and 10, and also toggles the color effect.
            frontEmission.emissionRate = 1;
            backEmission.emissionRate = 2;

        }
    }

    void SetBadlyInfectedEffect(bool value)
    {
        transform.ChildSetActive("Offset/MatrixEffect", value);

        if (transform.GetChild("Offset/MatrixEffect/FrontParticles") != null)
        {
            var frontEmission = transform.GetChild("Offset/MatrixEffect/FrontParticles").GetComponent<ParticleSystem>();
            var backEmission = transform.GetChild("Offset/MatrixEffect/BackParticles").GetComponent<ParticleSystem>();

            frontEmission.emissionRate = 5;
            backEmission.emissionRate = 10;

            var Datas = gameObject.GetComponentsInChildren<EasySprite_ColorRGB>();
            foreach (var Particle in Datas)
            {
                Particle.enabled = value;
            }
        }
    }
    void SetOilLeakingEffect(bool value)
    {
        transform.ChildSetActive("Offset/Oil_Leaking", value);
    }
    public void SetDeathEffect(bool value)
    {
        transform.DeepSetActive("robotLight", !value);

        // Turns the animator back on, whatever status disabled it before.
        MyRobot.robotAnimation.animator.enabled = true;
        transform.ChildSetActive("Offset/DeathBubble", value);

        if (value)
        {
            // Resetting the timer lets Update replay disintegration from 0, and each sprite gets
            // its own random seed.
            _TimerDesintegration = 0;

            var Particles = gameObject.GetComponentsInChildren<EasySprite_DesintegrationFX>();
            foreach (var Particle in Particles)
            {
                Particle.Seed = Random.Range(0, 1f);
                Particle.Desintegration = 0;
                Particle.enabled = true;
            }
        }
        else
        {
            // Reviving gives every disintegrating sprite white color and a new Sprites/Default
            // material. It then crossfades to Idle and re-enables the collider.
            Material material = new Material(Shader.Find("Sprites/Default"));

            var Particles = gameObject.GetComponentsInChildren<EasySprite_DesintegrationFX>();
            foreach (var Particle in Particles)
            {
                Particle.enabled = false;
                Particle.GetComponent<SpriteRenderer>().color = Color.white;
                Particle.GetComponent<SpriteRenderer>().material = material;
            }

            MyRobot.robotAnimation.PlayCrossFadeAnimation("Idle", 0.75f);
            GetComponent<Collider2D>().enabled = true;
        }
    }
}
