using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaNo
{
  // A monster that is sent by the attacker.
  public class Monster : MonoBehaviour
  {
    /// <summary>
    /// Walking moves along the path. Stunned holds position until the stun expires. Dying ignores
    /// further damage, and after a kill it is flagged for destruction once SecsDestroyAfterDeath
    /// has passed.
    /// </summary>
    public enum State
    {
      Walking,
      Stunned,
      Dying
    }

    //*********** Monster components

    #region Variables

    private RealmEngine realmEngine;
    MonsterType monsterType;

    // All the monsters in this creep (there might be several creeps with the same wave Id, because of 0024 for huge monsters)
    public UInt32 WaveId;

    #region Cached values

    // These values do not change for a monster

    // 0024
    int monsterLevel;

    public MonsterType MonsterType { get { return monsterType; } }

    float maxHP;
    public float MaxHP { get { return maxHP; } }

    float hp;
    public float HP
    {
      get { return hp; }
      set { hp = value; }
    }

    protected float speed;
    public float Speed { get { return speed; } set { speed = value; } }

    // If this monster was spawned once every average of 2 secs, half of them would have SecsAfterMonsterSpawn 1.0
    protected float secsAfterMonsterSpawn;
    public float SecsAfterMonsterSpawn { get { return secsAfterMonsterSpawn; } }

    // How many monster groups were sent, besides this one, before this one
    protected int spawnIndex;

    public float LivesItCouldTake { get { return monsterType.LivesItCouldTake; } }

    float positionOnPath;
    public float PositionOnPath { get { return positionOnPath; } }

    //*** State

    public Vector3 Center { get { return gameObject.transform.TransformPoint(monsterType.LocalCenterPosition); } }
    public Vector3 GroundPosition { get { return transformCached.position; } }

    State state = State.Walking;
    float? timeOfDeath;

    // Stun or other monster Effects
    float? lastStunTime;
    float? lastStunDuration;

    #endregion

    List<MonsterEffect> monsterEffects = new List<MonsterEffect>();

    Animation animationComp;
    Animator animatorComp;

    HealthBar healthBar;

    // When more monsters of the same type were sent recently
    public float AdditionalResistance = 0;

    public bool IsSpecial;

    #endregion

    // Essential for physics
    Transform transformCached;

    /// <summary>
    /// Air units ignore Ground damage and ground units ignore Air damage. Any other damage type
    /// hits both.
    /// </summary>
    public bool IsHitByDamageType(DamageType damageType)
    {
      // 0007 A monster will only be hit by Tower with the corresponding attack type (ground or air)      
      if (damageType == DamageType.Ground && monsterType.IsAirUnit)
        return false;
      if (damageType == DamageType.Air && monsterType.IsGroundUnit)
        return false;

      return true;
    }

    /// <summary>
    /// Counts exact type matches only, so subclasses of the given type are not counted.
    /// </summary>
    public int GetMonsterEffectsCountByType(System.Type monsterEffectType)
    {
      int count = 0;
      foreach (MonsterEffect monsterEffect in monsterEffects)
      {
        var type = monsterEffect.GetType();
        if (type == monsterEffectType)
        {
          count++;
        }
      }
      return count;
    }

    /// <summary>
    /// Must run before any other member is used, because it caches the transform, engine and type
    /// and starts HP at the level's max. Animations and the health bar are set up only in the game
    /// realm, so those fields stay null elsewhere.
    /// </summary>
    public void Init(MonsterType monsterType, int monsterLevel, RealmEngine realmEngine, int spawnIndex)
    {
      transformCached = transform;

      this.realmEngine = realmEngine;
      this.monsterType = monsterType;

      this.monsterLevel = monsterLevel;

      this.spawnIndex = spawnIndex;

      Speed = monsterType.DefaultSpeed(monsterLevel);

      maxHP = monsterType.DefaultMaxHP(monsterLevel);

      secsAfterMonsterSpawn = monsterType.DefaultSecsAfterMonsterSpawn;

      // Relies on maxHP having been set just above.
      hp = MaxHP;

      if (realmEngine.IsGameRealm)
      {
        // Get Animation component
        animationComp = gameObject.GetComponent<Animation>();
        animatorComp = gameObject.GetComponent<Animator>();

        healthBar = HealthBar.GetHealthBar();
        healthBar.ResizeHB(monsterType.HBSize);

        if (monsterType.PlaySpawnAnimation != null) monsterType.PlaySpawnAnimation(this, animationComp, animatorComp);

        monsterType.PlayRunningAnimation(this, animationComp, animatorComp);
      }
    }

    // Damage inflicted and used by animation system to play take damage animations
    // Returns:
    // amountDamageTaken - The damage was discounted by resistance
    // killed - true if the monster was killed      
    public float TakeDamage(float damage, float hitStunDuration, DamageType damageType, out bool killed)
    {
      killed = false;

      // Only get damaged by the right type of weapon
      if (!IsHitByDamageType(damageType)) return 0;

      // A dying monster returns 0 with no side effects, so a kill pays gold and reports death only
      // once.
      if (state != State.Dying)
      {
        // Discount resistance
        float amountDamageTaken = damage - monsterType.Resistance(monsterLevel) - AdditionalResistance;
        // Clamping to [0, hp] means resistance never heals and overkill is not counted. E.g. hp 5,
        // damage 20, resistance 3 gives 5 taken.
        amountDamageTaken = Mathf.Clamp(amountDamageTaken, 0, hp);

        hp -= amountDamageTaken;

        if (hp <= 0)
        {
          // The monster is dying from the hit                    
          realmEngine.AddPlayerGold(monsterType.MonsterPower * AppConfig.Instance.GoldRewardPerMonsterPower);

          realmEngine.MonsterDead(this, positionOnPath);

          killed = true;

          // 0019
          hp = 0;

          state = State.Dying;

          // The bar is returned to the pool before the death animation starts.
          if (realmEngine.IsGameRealm) DeleteHealthBar(); // We delete it here to fire the low health bar above the red line otherwise the monster could stay above it

          timeOfDeath = realmEngine.time;

          if (realmEngine.IsGameRealm) monsterType.PlayDeathAnimation(this, animationComp, animatorComp);
        }
        else if (hitStunDuration > 0 && !monsterType.StunResistance)
        {
          // The monster is being stunned rather than killed          
          state = State.Stunned;

          lastStunTime = realmEngine.time;

          lastStunDuration = hitStunDuration;

          if (realmEngine.IsGameRealm) monsterType.PlayHitAnimation(this, animationComp, animatorComp);
        }
        return amountDamageTaken;
      }
      return 0;
    }

    // 0006 it was called just Update()
    // It moves the monster by ltSpline's place based on its "courtesy position"
    // It calls realmEngine.DestroyMonster() if the monster reached the end of the path
    public void UpdateEx(out bool shouldBeDestroyed)
    {
      shouldBeDestroyed = false;

      // if the monster is walking
      if (state == State.Walking)
      {
        // Position is a 0..1 fraction of the path length. E.g. speed 2, deltaTime 0.5 and path 100
        // add 0.01.
        var dist = realmEngine.deltaTime * speed;

        // Increase the monster position in the path by 1 SECOND (dist)
        positionOnPath += dist / Cache.Instance.PathTotalStraightDistance;

        // If the monster just reached the end
        if (positionOnPath >= 1.0f)
        {
          // Setting Dying first makes later damage return 0. An escaped monster has no
          // timeOfDeath, so the check below never flags it and removal relies on DestroyMonster.
          state = State.Dying;

          // 0025 Destroy the monster and trigger a delegate that will remove the references
          realmEngine.DestroyMonster(this);

          // 0018 Take player lives - use a RealmEngine method that can take decimals, e.g. -0.5 lives
          realmEngine.TakePlayerLives(monsterType.LivesItCouldTake);

          realmEngine.MonsterEscaped(spawnIndex, this);

          if (realmEngine.IsGameRealm) Cache.PsaiManager.TriggerShock();
        }
        else
          // Move the monster based on its position in the ltSpline
          Cache.Instance.LTSpline.place(transformCached, positionOnPath);
      }

      if (state == State.Stunned)
      {
        if (lastStunTime != null)
        {
          var timeOfLastStunAndDuration = lastStunTime + lastStunDuration;
          // The stun ends only once time strictly passes start plus duration.
          if (timeOfLastStunAndDuration != null && realmEngine.time > timeOfLastStunAndDuration.Value)
          {
            state = State.Walking;

            if (realmEngine.IsGameRealm) monsterType.PlayRunningAnimation(this, animationComp, animatorComp);
          }
        }
      }

      // If the monster has been dying for long than SecsDestroyAfterDeath, we signal to be destroyed
      // The reason we have a period after death is to let the effects of the death animation happen (e.g. fade)
      if (state == State.Dying && timeOfDeath != null && (realmEngine.time - timeOfDeath.Value) > monsterType.SecsDestroyAfterDeath)
        shouldBeDestroyed = true;

      // Destroy each expired monster effects

      RemoveExpiredEffects();

    }

    /// <summary>
    /// Safe to call repeatedly, since the bar is pooled once and then nulled.
    /// </summary>
    public void DeleteHealthBar()
    {
      if (healthBar != null)
      {
        HealthBar.StoreHealthBar(healthBar);

        healthBar = null;
      }
    }

    public void PauseAnimations()
    {
      if (animationComp != null)
        animationComp.enabled = false;

      if (animatorComp != null)
        animatorComp.enabled = false;
    }

    public void ResumeAnimations()
    {
      if (animationComp != null)
        animationComp.enabled = true;

      if (animatorComp != null)
        animatorComp.enabled = true;
    }

    /// <summary>
    /// Beyond MaxPerMonster active effects of the same exact type, the new effect is dropped
    /// silently. StartLocalTime is set before OnStart so the effect sees its own start.
    /// </summary>
    public void AddMonsterEffect(MonsterEffect monsterEffect)
    {
      var effectCount = GetMonsterEffectsCountByType(monsterEffect.GetType());
      if (effectCount < monsterEffect.MaxPerMonster)
      {
        monsterEffect.StartLocalTime = realmEngine.time;

        monsterEffect.OnStart(this);

        monsterEffects.Add(monsterEffect);
      }
    }

    void RemoveExpiredEffects()
    {
      // Stepping i back after RemoveAt keeps the next element from being skipped.
      for (var i = 0; i < monsterEffects.Count; i++)
      {
        var monsterEffect = monsterEffects[i];
        if (monsterEffect.StartLocalTime != null)
        {
          var startLocalTime = monsterEffect.StartLocalTime;
          if (startLocalTime != null && (startLocalTime.Value + monsterEffect.DurationSecs) < realmEngine.time)
          {
            monsterEffect.OnEnd(this);
            // Clearing the start time marks the instance as no longer active.
            monsterEffect.StartLocalTime = null;
            monsterEffects.RemoveAt(i); // Remove
            i--;
          }
        }
      }
    }

    // 0006
    public void LateUpdateEx()
    {
      // Linearly interpolate to get the correct health bar height
      if (realmEngine.IsGameRealm && healthBar != null)
      {
        // start of the health bar (ground position)
        Vector3 actualPos = Center;
        // 0029 It was quite above the units
        Vector3 basePos = new Vector3(actualPos.x, actualPos.y, actualPos.z - 2);

        Vector2 bottom_left_point = Cache.MainCamera.WorldToScreenPoint(basePos);

        // The fill fraction runs from 0 to 1, relying on maxHP being non-zero.
        healthBar.UpdateHB(bottom_left_point, hp / maxHP);
      }
    }

    /// <summary>
    /// Returns the bar to the pool even when the monster is destroyed without being killed.
    /// </summary>
    private void OnDestroy()
    {
      DeleteHealthBar();
    }
  }
}
