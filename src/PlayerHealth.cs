/*
 * Tracks the player's health and gravity-gun power and shuts the player down on death. Gravity-gun
 * power regenerates every frame up to 100 and is spent through RemoveGravityGunPower, while damage
 * and healing go through RemoveHealth and AddHealth, which also trigger PlayerSounds. When health
 * first reaches 0, Death disables aiming, weapon and movement scripts and hands the body to the
 * PuppetMaster ragdoll as dead. Start must have run first, because every method here uses the
 * components it looks up.
 */
using RootMotion.Dynamics;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    [SerializeField] private int maxHealth = 100;
    [SerializeField] private int playerHealth = 100;
    [SerializeField] private float gravityGunPower = 100f;
    [SerializeField] private float gravityGunPowerIncreaseSpeed = 1f;
    public float gravityGunPowerDecreaseSpeed = 5f;
    private GunLaser m_gunLaser;

    // scripts
    private Animator m_animator;
    private PlayerMovement m_Movement;
    private PlayerShooting m_playerShooting;
    private RigControl m_rigControl;
    private AimRotation m_aimRotation;
    private ChangeWeapon m_changeWeapon;
    private PlayerSounds playerSounds;
    private PuppetMaster puppet;

    public int GetHealth()
    {
        return playerHealth;
    }

    public float GetGravityGunPower()
    {
        return gravityGunPower;
    }

    private void Start()
    {
        // Looked up from the parent's children, so this object needs a parent holding the
        // PuppetMaster.
        puppet = transform.parent.GetComponentInChildren<PuppetMaster>();

        m_changeWeapon = GetComponentInChildren<ChangeWeapon>();
        m_animator = GetComponentInChildren<Animator>();
        m_Movement = GetComponentInChildren<PlayerMovement>();
        m_playerShooting = GetComponentInChildren<PlayerShooting>();
        m_rigControl = GetComponentInChildren<RigControl>();
        m_aimRotation = GetComponentInChildren<AimRotation>();
        m_gunLaser = GetComponentInChildren<GunLaser>();
        playerSounds = GetComponent<PlayerSounds>();
    }

    private void Update()
    {
        if (gravityGunPower < 100)
        {
            // Regenerates at gravityGunPowerIncreaseSpeed per second, and AddGravityGunPower caps
            // the result at 100.
            AddGravityGunPower(Time.deltaTime * gravityGunPowerIncreaseSpeed);
        }
    }

    public void AddGravityGunPower(float amount)
    {
        gravityGunPower += amount;
        if (gravityGunPower > 100)
        {
            gravityGunPower = 100;
        }
    }

    public void RemoveGravityGunPower(float amount)
    {
        gravityGunPower -= amount;
        if (gravityGunPower < 0)
        {
            gravityGunPower = 0;
        }
    }

    public void AddHealth(int amount)
    {
        // The heal sound plays on every call, even when health is already at the cap.
        playerSounds.HealSound();
        playerHealth += amount;
        if (playerHealth >= 100)
        {
            playerHealth = 100;
        }
    }

    public void RemoveHealth(int amount)
    {
        // Health is floored at 0, and Death runs once, on the hit that takes it there.
        bool alive = playerHealth > 0;
        playerHealth -= amount;
        if (playerHealth <= 0)
        {
            playerHealth = 0;
            if (alive)
            {
                Death();
            }
        }
        // Plays after any Death call and gets the raw amount, so health 10 hit by 25 drops to 0,
        // dies, then plays the big damage sound.
        playerSounds.DamageSound(amount);
    }

    public void SetHealth(int amount)
    {
        // Neither clamps the value nor calls Death, but a value of 0 or below still makes
        // TogglePlayerMovement refuse to re-enable.
        playerHealth = amount;
    }

    private void Death()
    {
        m_rigControl.RigOff();
        m_rigControl.AimOff();

        // Script disables
        m_rigControl.enabled = false;
        m_gunLaser.DisableRay();
        m_gunLaser.enabled = false;
        m_changeWeapon.enabled = false;
        // Health is already 0 here, and the guard in TogglePlayerMovement only blocks enabling, so
        // this disable still runs.
        TogglePlayerMovement(false);
        m_rigControl.RigOffInstant();

        GetComponentInParent<PuppetMasterFunctions>().OnLoseBalance();
        puppet.state = PuppetMaster.State.Dead;
        puppet.angularLimits = false;
    }

    public void TogglePlayerMovement(bool enable)
    {
        // A dead player's movement stays off, whoever asks for it back.
        if (enable && playerHealth <= 0)
        {
            return;
        }
        m_gunLaser.enabled = enable;
        m_Movement.enabled = enable;
        m_playerShooting.enabled = enable;
        m_aimRotation.enabled = enable;

        // The gravity gun is looked up on each call and may be absent, and any held object is
        // released before the gun is disabled.
        if (GetComponentInChildren<GravityGun>())
        {
            if (!enable)
            {
                GetComponentInChildren<GravityGun>().ReleaseObject();
            }
            GetComponentInChildren<GravityGun>().enabled = enable;
        }

        if (!enable)
        {
            // Zeroes the locomotion parameters so the animator does not keep playing walking or
            // sprinting while input is off.
            m_animator.SetFloat("VelocityX", 0);
            m_animator.SetFloat("VelocityZ", 0);
            m_animator.SetBool("Sprint", false);
        }
    }
}
