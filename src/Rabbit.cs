/*
 * Drives a bonus rabbit that runs a closed track and pays money when pressed. Start registers it
 * with UpdateSystem, whose UpdateDo calls advance the current movement state, count its visible
 * time and counter-rotate its light. ActiveRabbit shows the rabbit and fixes a per-click reward
 * from the level. Each press pays that reward, and the fifth press or 10 seconds of visibility
 * hides it through InactiveRabbit. SetState builds a fresh state object for each transition, and
 * each state records itself in NowState when it starts.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.EventSystems;

public class Rabbit : MonoBehaviour, IUpdateMono, IPointerDownHandler
{
    public RabbitStateNow NowState;

    public Transform TransformRabbit;

    public UnityArmatureComponent UnityArmatureComponentRabbit;

    [SerializeField]
    private GameObject PrefabParticleRabbitMoney;

    [SerializeField]
    private GameObject PrefabParticleRabbitMoneyLast;

    [SerializeField]
    private AnimationCurve AnimationCurveDoScale;

    [SerializeField]
    private RectTransform RectTransformGetMoneyGroup;

    [SerializeField]
    private GameObject PrefabShowSmoke;

    [SerializeField]
    private GameObject PrefabGetMoneyUI;

    [SerializeField]
    private Transform TransformRabbitLight;

    public float Speed = 10f;

    private RabbitStateContext RabbitStateContext;

    /// <summary>
    /// Presses since the last show or hide; both ActiveRabbit and InactiveRabbit reset it to 0.
    /// </summary>
    private int ClickTimes;

    /// <summary>
    /// Money paid per press; fixed when the rabbit is shown and set to 0 when it is hidden.
    /// </summary>
    private long AddMoney;

    /// <summary>
    /// Seconds the rabbit has been visible; it is compared against AppearTime, which is 10 seconds.
    /// </summary>
    private float AppearTimer;

    private const float AppearTime = 10f;

    private void Start()
    {
        SingletonMono<UpdateSystem>.Instance.AddUpadteMono(this);
        // The context must exist before UpdateDo dereferences it, and the rabbit begins on the
        // LineUp leg.
        RabbitStateContext = new RabbitStateContext();
        SetState(RabbitStateNow.LineUp);
    }

    public void FixedUpdateDo()
    {
    }

    public void UpdateDo()
    {
        RabbitStateContext.StateUpdate();
        MathAppearTime();
        // Sets the light's local z angle to the negative of the rabbit's world z angle; a rabbit
        // at 90° gives the light -90°.
        TransformRabbitLight.localRotation = Quaternion.Euler(0f, 0f, TransformRabbit.rotation.eulerAngles.z * -1f);
    }

    public void LateUpdateDo()
    {
    }

    public bool IsEnable()
    {
        // activeSelf reflects only this object's own flag, not the state of its parents.
        return enabled && gameObject.activeSelf;
    }

    private void MathAppearTime()
    {
        AppearTimer += Time.deltaTime;
        // Time accumulates only while UpdateDo is being called.
        if (AppearTimer >= AppearTime)
        {
            InactiveRabbit();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.AddMoney);
        SingletonMono<ValueSystem>.Instance.Money += AddMoney;
        // Floating money text is spawned at the rabbit's position converted into the money group's
        // canvas space.
        Vector2 position = UIPosition.WorldToUI(RectTransformGetMoneyGroup, TransformRabbit.position);
        Instantiate(PrefabGetMoneyUI).GetComponent<GetMoneyUI>().SetData(AddMoney, position);
        ClickTimes++;
        // On the fifth press the final particle replaces the normal one and the rabbit hides.
        if (ClickTimes >= 5)
        {
            Instantiate(PrefabParticleRabbitMoneyLast, TransformRabbit.position, Quaternion.identity);
            InactiveRabbit();
        }
        else
        {
            Instantiate(PrefabParticleRabbitMoney, TransformRabbit.position, Quaternion.identity);
        }
    }

    public void SetState(RabbitStateNow rabbitStateNow)
    {
        switch (rabbitStateNow)
        {
            case RabbitStateNow.Idle:
                RabbitStateContext.SetState(new RabbitStateIdle(this));
                break;
            case RabbitStateNow.LineUp:
                RabbitStateContext.SetState(new RabbitStateLineUp(this));
                break;
            case RabbitStateNow.CircleUp:
                RabbitStateContext.SetState(new RabbitStateCircleUp(this));
                break;
            case RabbitStateNow.LineDown:
                RabbitStateContext.SetState(new RabbitStateLineDown(this));
                break;
            case RabbitStateNow.CircleDown:
                RabbitStateContext.SetState(new RabbitStateCircleDown(this));
                break;
        }
    }

    public void ActiveRabbit()
    {
        ClickTimes = 0;
        AppearTimer = 0f;
        int level = SingletonMono<ValueSystem>.Instance.Level;
        // The level is capped at 60, so the reward is 2^level times a random factor from 1 to 4.
        // Level 10 gives 1024 to 4096, and the capped maximum of 2^62 still fits in a long.
        if (level >= 60)
        {
            level = 60;
        }
        AddMoney = (long)(Mathf.Pow(2f, level) * Random.Range(1f, 4f));
        gameObject.SetActive(true);
        UnityArmatureComponentRabbit.animation.Play("run", -1);
        Instantiate(PrefabShowSmoke, TransformRabbit.position, Quaternion.identity);
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.RabbitActive);
    }

    private void InactiveRabbit()
    {
        ClickTimes = 0;
        AppearTimer = 0f;
        AddMoney = 0L;
        // Hiding resets the counters and reward, stops the animation, deactivates the object and
        // leaves smoke at its last position.
        UnityArmatureComponentRabbit.animation.Stop(null);
        gameObject.SetActive(false);
        Instantiate(PrefabShowSmoke, TransformRabbit.position, Quaternion.identity);
    }
}
