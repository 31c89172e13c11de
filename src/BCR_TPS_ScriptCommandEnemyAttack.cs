/*
 * Script command that makes a named enemy fire a given weapon at the player a set number of times.
 * OnStart finds the enemy, takes the weapon at weaponIndex, records that weapon's current shoot
 * count as a baseline and locks the enemy onto the player. OnUpdate then waits out weapon changes,
 * switches to the requested weapon, reloads when needed, pops an attack sign once, fires after
 * shootDelay, and ends when shots since the baseline reach shootCount or the enemy is dead.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：敵の攻撃.
/// </summary>
public class BCR_TPS_ScriptCommandEnemyAttack : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
        /// <summary>
        /// ShootDelay is float slot 0, in the same time units as BCR_TPS_Time.GetTime.
        /// </summary>
        ShootDelay,
        Max
    }
    enum ArgsInt {
        /// <summary>
        /// WeaponIndex is int slot 0 and ShootCount is int slot 1, so GetIntParamNum returns 2.
        /// </summary>
        WeaponIndex,
        ShootCount,
        Max
    }
    enum ArgsObject {
        Max
    }
    enum ArgsString {
        EnemyName,
        Max
    }
    // valiables.
    BCR_TPS_Actor m_enemy;
    /// <summary>
    /// m_enemy and m_weapon are set in OnStart; if either lookup fails it stays null and the
    /// command ends on its first update.
    /// </summary>
    BCR_TPS_Weapon m_weapon;
    /// <summary>
    /// Guards the attack sign and the shoot time reservation so both happen only once per command.
    /// </summary>
    bool m_attackSignPlayed;
    /// <summary>
    /// Absolute time at which firing may begin, set when the sign pops.
    /// </summary>
    float m_shootStartTime;
    /// <summary>
    /// Shots already fired by this weapon before the command started, subtracted so they are not
    /// counted.
    /// </summary>
    int m_shootCountOnStart;
    // Properties.
    public string enemyName {
        set { m_parameter.argsString[(int)ArgsString.EnemyName] = value; }
        get { return m_parameter.argsString[(int)ArgsString.EnemyName]; }
    }
    public int weaponIndex {
        set { m_parameter.argsInt[(int)ArgsInt.WeaponIndex] = value; }
        get { return m_parameter.argsInt[(int)ArgsInt.WeaponIndex]; }
    }
    public int shootCount {
        set { m_parameter.argsInt[(int)ArgsInt.ShootCount] = value; }
        get { return m_parameter.argsInt[(int)ArgsInt.ShootCount]; }
    }
    public float shootDelay {
        set { m_parameter.argsFloat[(int)ArgsFloat.ShootDelay] = value; }
        get { return m_parameter.argsFloat[(int)ArgsFloat.ShootDelay]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandEnemyAttack(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
    }
    /// <summary>
    ///  開始
    /// </summary>
    protected override void OnStart()
    {
        BCR_TPS_Manager tps = BCR_TPS_Manager.Instance;

        m_enemy = tps.FindLivedEnemyByName(enemyName);
        if (m_enemy == null) {
            return;
        }
        m_weapon = m_enemy.GetWeapon(weaponIndex);
        if (m_weapon == null) {
            return;
        }
        // Example: a weapon that has shot 12 times with shootCount 3 lets the command end once its
        // count reaches 15.
        m_shootCountOnStart = m_weapon.GetShootCount();

        BCR_TPS_Actor player = tps.GetPlayer();
        m_enemy.SetLockOnTarget(player);
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        // no valid enemy, end.
        if (m_enemy == null) {
            return true;
        }

        // no valid weapon,  end.
        if (m_weapon == null) {
            return true;
        }

        // alive.
        if (!m_enemy.IsDead()) {

            // weapon changing... wait.
            if (m_enemy.IsWeaponChanging()) {
                // Nothing else runs while a weapon change is in progress.
                return false;
            }

            // change valid weapon.
            if (m_enemy.GetEquipWeaponIndex() != weaponIndex && m_enemy.CanWeaponChange()) {
                m_enemy.ChangeWeapon(weaponIndex);
                return false;
            }
                
            // not attack when reloading...
            if (!m_enemy.CanAttack()) {
                // When attacking is not possible, a reload is started only if the enemy must
                // reload; either way this update waits and the check repeats next time.
                if (m_enemy.MustReload()) {
                    m_enemy.Reload();
                }
                return false;
            }

            // pop arrack sign.
            if (!m_attackSignPlayed) {
                m_attackSignPlayed = true;

                // reserve fire.
                m_shootStartTime = BCR_TPS_Time.GetTime() + shootDelay;

                // attack sign.
                BCR_TPS_Manager tps = BCR_TPS_Manager.Instance;
                // The sign goes from the enemy to its current lock-on target, which OnStart set to
                // the player.
                tps.PopAttackSign(m_enemy, m_enemy.GetLockOnTarget());
            }

            // fire!!
            if (BCR_TPS_Time.GetTime() >= m_shootStartTime) {
                // Attack is called on every update from the reserved time on; the shot count below
                // decides when to stop.
                m_enemy.Attack();
            }

            // shoot count.
            int shootedCount = m_weapon.GetShootCount() - m_shootCountOnStart;
            // A shootCount of 0 or less ends the command on the first update that reaches this
            // check.
            if (shootedCount < shootCount) {
                return false;
            }
        }

        // Reached once the enemy is dead or the shot target is met.
        return true; // end.
    }
    /// <summary>
    ///  非同期コマンドか？
    /// </summary>
    protected override bool IsAsyncCommand()
    {
        return true;
    }
    /// <summary>
    ///  パラメーター数：整数
    /// </summary>
    protected override int GetIntParamNum()
    {
        return (int)ArgsInt.Max;
    }
    /// <summary>
    ///  パラメーター数：実数
    /// </summary>
    protected override int GetFloatParamNum()
    {
        return (int)ArgsFloat.Max;
    }
    /// <summary>
    ///  パラメーター数：文字列
    /// </summary>
    protected override int GetStringParamNum()
    {
        return (int)ArgsString.Max;
    }
    /// <summary>
    ///  パラメーター数：オブジェクト
    /// </summary>
    protected override int GetObjectParamNum()
    {
        return (int)ArgsObject.Max;
    }
}
