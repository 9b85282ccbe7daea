/*
 * Handles one player's aiming, charged shots, counters and damage. Each frame the left stick
 * places child 0 as an aim marker. While the GameManager's GameOn is set, holding Fire1 charges
 * PowerSlider and releasing it launches a projectile, and Counter deflects nearby enemy
 * projectiles. The Reload and CounterReload flags are set on use and cleared by coroutines after
 * their times. Hits from another camp's projectiles add to LifeBar, which GameManager reads to end
 * the round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    [Header("Ressources")]
    public GameObject Prefab;
    public float LauchForce;
    public int CampNumber;
    public float Lenght;
    /// <summary>
    /// Base damage added to the target's LifeBar per hit, before the power and counter multipliers.
    /// </summary>
    public float LossValue = 50;
    public float ReloadTime = 0.75f;
    /// <summary>
    /// Also the counter indicator's full-scale time, since its scale is CounterTimer divided by
    /// this.
    /// </summary>
    public float CounterReloadTime = 0.75f;
    private bool Reload, CounterReload;
    public Slider LifeBar;
    public string PlayerPrefixe;

    [Header("References")]
    public GameManager Reference;

    [Header("Counter")]
    public float CounterRange;

    [Header("Power")]
    public Slider PowerSlider;

    [Header("Enemi Position")]
    public Transform EnemiPosition;

    [Header("Timer")]
    private float CounterTimer;

    [Header ("Skins")]
    public Sprite ProjectileSkin;

    [Header("Animations")]
    public Animator ThisAnimator;

    [Header("Sounds")]
    public AudioSource HitSound, Counter;
    private bool WaitAnim;
    private void Start()
    {
        ThisAnimator = GetComponent<Animator>();
    }
    void Update()
    {
        // The Y axis is negated. The marker offset is the stick vector times Lenght, and its
        // rotation adds 90 degrees to the stick angle.
        transform.GetChild(0).localPosition = new Vector2(Input.GetAxis(PlayerPrefixe + "LeftJoystickX"), -Input.GetAxis(PlayerPrefixe + "LeftJoystickY")) * Lenght;
        Vector3 vectorToTarget = transform.GetChild(0).position - transform.position;
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
        transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(0, 0, angle + 90));


        if (Reference.GameOn == true && !WaitAnim)
        {
            if (Input.GetButton(PlayerPrefixe + "Fire1") && !Reload)
            {
                // Charge only grows while Fire1 is held outside reload; the slider clamps it to
                // its own range.
                PowerSlider.value += Time.deltaTime;
            }
            if (Input.GetButtonUp(PlayerPrefixe + "Fire1") && !Reload)
            {
                GameObject Projectile = Instantiate(Prefab, transform.position, Quaternion.identity, Reference.ProjectileContainer.transform);
                // Force and damage scale with charge: with LossValue 50 and power 2, the push is
                // LauchForce times 3 and the damage is 50 times 1.5, which is 75.
                Projectile.GetComponent<Rigidbody2D>().AddForce(new Vector2(Input.GetAxis(PlayerPrefixe + "LeftJoystickX"), -Input.GetAxis(PlayerPrefixe + "LeftJoystickY")) * LauchForce * (1 + PowerSlider.value ));
                Projectile.GetComponent<ProjectileManager>().CampNumber = CampNumber;
                Projectile.GetComponent<ProjectileManager>().LossValue = LossValue * (1 + (PowerSlider.value / 4));
                Projectile.GetComponent<SpriteRenderer>().sprite = ProjectileSkin;               
                Reload = true;
                PowerSlider.value = 0;
                StartCoroutine(Reloading());
                ThisAnimator.SetTrigger("Shoot");
            }

            // Only another camp's projectiles are turned. Each is pushed toward EnemiPosition with
            // 1.25 times its current speed as force, claimed for this camp, and has its damage
            // raised by a quarter, so 75 becomes 93.75. The cooldown starts even when nothing is
            // in CounterRange.
            if (Input.GetButton(PlayerPrefixe + "Counter") && !CounterReload)
            {
                // Counter
                Collider2D[] objects = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), CounterRange);
                foreach (Collider2D obj in objects)
                {
                    Debug.Log("Counter " + PlayerPrefixe);
                    if (obj.tag == "Projectile" && CampNumber != obj.GetComponent<ProjectileManager>().CampNumber)
                    {
                        Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
                        body.AddForce(body.velocity.magnitude * 1.25f * Vector3.Normalize(EnemiPosition.position - obj.transform.position));
                        obj.GetComponent<ProjectileManager>().CampNumber = CampNumber;
                        obj.GetComponent<ProjectileManager>().LossValue = obj.GetComponent<ProjectileManager>().LossValue * 1.25f;
                    }                                                                               
                }
                CounterReload = true;
                StartCoroutine(CounterReloading());
                ThisAnimator.SetTrigger("Counter");
                Counter.Play();
            }
            
        }
        // Grows child 1's first child from 0 toward full size over CounterReloadTime as a cooldown
        // indicator.
        if(CounterReload)
        {
            CounterTimer += Time.deltaTime;
            transform.GetChild(1).GetChild(0).transform.localScale = new Vector3(CounterTimer / CounterReloadTime, CounterTimer / CounterReloadTime);
        }
    }
    /// <summary>
    /// Hits count whether or not a round is running, and the projectile is destroyed on contact.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D Col)
    {
        if(Col.GetComponent<ProjectileManager>().CampNumber != CampNumber)
        {
            LifeBar.value = LifeBar.value + Col.GetComponent<ProjectileManager>().LossValue;
            Destroy(Col.gameObject);
            ThisAnimator.SetTrigger("Hit");
            HitSound.Play();

        }        
    }

    IEnumerator Reloading()
    {
        yield return new WaitForSeconds(ReloadTime);
        Reload = false;
    }
    IEnumerator CounterReloading()
    {
        yield return new WaitForSeconds(CounterReloadTime);
        CounterReload = false;
        CounterTimer = 0;
    }

    public void ResetAnim()
    {
        // Rebinds only when needed, so that Play and SetTrigger below act on an initialized
        // Animator.
        if(!ThisAnimator.isInitialized)
        {
            ThisAnimator.Rebind();
        }
        ThisAnimator.Play("Sleeping", -1, 0f);
        ThisAnimator.SetTrigger("Awake");
    }

    /// <summary>
    /// Once WaitAnim is true, Update ignores both firing and countering.
    /// </summary>
    IEnumerator WaitBeforeStart()
    {
        yield return new WaitForSeconds(1f);
        WaitAnim = true;
    }
}
