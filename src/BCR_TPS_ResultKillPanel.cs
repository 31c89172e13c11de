/*
 * Fills the kill section of the result screen. Awake builds one kill-bonus row per entry of
 * KillBonusContentsTable. ApplyData sets the perfect flag and kill counts, then creates one
 * soldier icon per enemy soldier. It walks the enemy icon-type array to color soldier icons and to
 * color and UV-shift vehicle icons in order, hides the unused ones, and fills each bonus row from
 * the passed score array. Soldier icons are laid out ten per line across two locators, five on
 * each, and the line spacing shrinks once there are more than thirty soldiers.
 */
using System;
using UnityEngine;

/// <summary>
/// キル情報パネル.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_ResultKillPanel")]
public class BCR_TPS_ResultKillPanel : MonoBehaviour
{
    /// <summary>
    /// Static description of one bonus row: its icon frame, the message keys for its texts, and
    /// which slot of the kill-bonus score array supplies its numbers.
    /// </summary>
    private class KillBonusContents
    {
        public int               iconIndex;
        public string            captionKey;
        public string            descriptionKey;
        public BCR_TPS_KillBonus killBonus;
    }

    /// <summary>
    /// Row order follows this table. The first entry sets neither iconIndex nor killBonus, so both
    /// take their default of zero, and its row reads a_killBonusArray[0]. ApplyData indexes the
    /// score array by each killBonus value, so that array must be longer than the largest value
    /// used here.
    /// </summary>
    private static readonly KillBonusContents[] KillBonusContentsTable = 
    {
        new KillBonusContents(){                                                                captionKey = "INGR_HeadShot",          descriptionKey = "INGR_HeadShot_Des" },
        new KillBonusContents(){ iconIndex = 1, killBonus = BCR_TPS_KillBonus.Explosion,        captionKey = "INGR_Explosion",         descriptionKey = "INGR_Explosion_Des"          },
        new KillBonusContents(){ iconIndex = 2, killBonus = BCR_TPS_KillBonus.LongShot,         captionKey = "INGR_LongShot",          descriptionKey = "INGR_LongShot_Des"           },
        new KillBonusContents(){ iconIndex = 5, killBonus = BCR_TPS_KillBonus.Headcase,        captionKey = "INGR_StopRunning",       descriptionKey = "INGR_StopRunning_Des"        },
        new KillBonusContents(){ iconIndex = 6, killBonus = BCR_TPS_KillBonus.FallOff,          captionKey = "INGR_FallOff",           descriptionKey = "INGR_FallOff_Des"            },
        new KillBonusContents(){ iconIndex = 7, killBonus = BCR_TPS_KillBonus.GrenadeKill,      captionKey = "INGR_GrenadeKill",       descriptionKey = "INGR_GrenadeKill_Des"        },
        new KillBonusContents(){ iconIndex = 8, killBonus = BCR_TPS_KillBonus.BreakShot,        captionKey = "INGR_BreakShot",         descriptionKey = "INGR_BreakShot_Des"          },
        new KillBonusContents(){ iconIndex = 9, killBonus = BCR_TPS_KillBonus.Stealth,          captionKey = "INGR_Stealth",           descriptionKey = "INGR_Stealth_Des"            },
        new KillBonusContents(){ iconIndex = 11, killBonus = BCR_TPS_KillBonus.DangerOverhead,  captionKey = "INGR_DangerOverhead",    descriptionKey = "INGR_DangerOverhead_Des"     },

    };

#region -------------------- inspector property

    /// <summary>
    /// キルボーナス行ルート.
    /// </summary>
    public UIGrid                      m_killBonusRoot;

    public BCR_TPS_ResultKillBonusRow  m_killBonusRowAsset;

    private BCR_TPS_ResultKillBonusRow[] m_killBonusRowArray;

    /// <summary>
    /// 敵兵アイコン.
    /// </summary>
    public GameObject                  m_killIconSoldierAsset;

    /// <summary>
    /// 敵兵アイコン配置ロケータ０.
    /// </summary>
    public Transform                   m_killIconSoldierLocator0;

    /// <summary>
    /// 敵兵アイコン配置ロケータ１.
    /// </summary>
    public Transform                   m_killIconSoldierLocator1;

    /// <summary>
    /// パーフェクト可視.
    /// </summary>
    public GameObject                  m_perfectDisp;

    /// <summary>
    /// キル数.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_killCountDisp;

    /// <summary>
    /// 敵総数.
    /// </summary>
    public BCR_TPS_UIDigitArray        m_killCountTotalDisp;

    /// <summary>
    /// 敵兵キルアイコンオフセット値.
    /// </summary>
    public Vector2                     m_killIconSoldierOffset = new Vector2(29, 68);

    /// <summary>
    /// Total vertical room for the soldier lines when the spacing is shrunk; CreateKillIconSoldier
    /// divides it by the number of whole tens of soldiers.
    /// </summary>
    public float                       m_killIconSoliderMaxOffsetY = 136f;

    /// <summary>
    /// 戦車キルアイコン.
    /// </summary>
    public OBMEREX_MeshModifier[]          m_killIconVehicleArray;

    /// <summary>
    /// Created by CreateKillIconSoldier during ApplyData, sized to the soldier count passed in.
    /// </summary>
    private OBMEREX_MeshModifier[]         m_killIconSoldierArray;

    /// <summary>
    /// キルポイント表示.
    /// </summary>
    public BCR_TPS_ResultPoints        m_totalPointsDisp;

    /// <summary>
    /// ミス時の色.
    /// </summary>
    public Color                       m_missColor         = Color.white;

    /// <summary>
    /// 通常キル時の色.
    /// </summary>
    public Color                       m_killColor         = Color.white;

    /// <summary>
    /// ヘッドショット時の色.
    /// </summary>
    public Color                       m_headShotColor     = Color.white;

    /// <summary>
    /// タンクのUVオフセット.
    /// </summary>
    public Vector2                     m_tankUVOffset;

    /// <summary>
    /// ヘリのUVオフセット.
    /// </summary>
    public Vector2                     m_heliUVOffset;

#endregion -------------------- inspector property


#region -------------------- message

    /// <summary>
    /// 生存処理.
    /// </summary>
    void Awake()
    {
        // Sizing from the table length keeps rows and table entries paired by index, so adding a
        // table entry adds a row.
        this.m_killBonusRowArray = new BCR_TPS_ResultKillBonusRow[KillBonusContentsTable.Length];

        for (int i = 0; i < this.m_killBonusRowArray.Length; ++i)
        {
            GameObject item = UnityEngine.Object.Instantiate(this.m_killBonusRowAsset.gameObject) as GameObject;
            item.transform.parent          = this.m_killBonusRoot.transform;
            item.transform.localPosition   = Vector3.zero;
            item.transform.localRotation   = Quaternion.identity;
            item.transform.localScale      = Vector3.one;
            item.name   = "Row" + i.ToString("d2");

            this.m_killBonusRowArray[i] = item.GetComponent<BCR_TPS_ResultKillBonusRow>();
        }
    }

    /// <summary>
    /// 一回目の更新処理.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    void Update()
    {
    }

#endregion -------------------- message


#region -------------------- property


    public void ApplyData(BCR_TPS_ResultMain.EnemyIconType[] a_iconTypeArray, int a_enemySoldierNum, int a_enemyKillCount, bool a_isPerfect, BCR_TPS_ResultMain.Score[] a_killBonusArray, int a_totalPoints)
    {
        this.m_perfectDisp.SetActive(a_isPerfect);

        this.m_killCountDisp.SetNumber(a_enemyKillCount);
        // The total shown is the length of the icon-type array, which holds vehicle entries as
        // well as soldier ones, not a_enemySoldierNum.
        this.m_killCountTotalDisp.SetNumber(a_iconTypeArray.Length);

        // Must run before the loop below, which indexes m_killIconSoldierArray.
        this.CreateKillIconSoldier(a_enemySoldierNum);

        int killIconSoldierIndex = 0;
        int killIconVehicleIndex = 0;

        for (int i = 0; i < a_iconTypeArray.Length; ++i)
        {
            BCR_TPS_ResultMain.EnemyIconType iconType = a_iconTypeArray[i];

            // Soldier and vehicle entries use separate running indexes, so each kind fills its own
            // icons in the order it appears; e.g. soldier, tank, soldier fills soldier icons 0 and
            // 1 and vehicle icon 0.
            if ((iconType & (BCR_TPS_ResultMain.EnemyIconType.SoldierMask)) != 0)
            {
                // Soldier entries beyond the number of icons are skipped, so the icon array length
                // caps what is drawn.
                if (killIconSoldierIndex >= this.m_killIconSoldierArray.Length) continue;

                Color color = Color.white;
                switch(iconType)
                {
                case BCR_TPS_ResultMain.EnemyIconType.SoldierMiss:                  color = this.m_missColor;      break;
                case BCR_TPS_ResultMain.EnemyIconType.SoldierKill:                  color = this.m_killColor;      break;
                case BCR_TPS_ResultMain.EnemyIconType.SoldierHeadShotKill:          color = this.m_headShotColor;  break;
                // A soldier type that is none of the three listed cases stays white.
                default: break;
                }

                this.m_killIconSoldierArray[killIconSoldierIndex].SetColor(color);
                this.m_killIconSoldierArray[killIconSoldierIndex].gameObject.SetActive(true);
                killIconSoldierIndex++;
            }
            else if ((a_iconTypeArray[i] & (BCR_TPS_ResultMain.EnemyIconType.TankMask|BCR_TPS_ResultMain.EnemyIconType.HeliMask)) != 0)
            {
                if (killIconVehicleIndex >= this.m_killIconVehicleArray.Length) continue;
                
                Color color = Color.white;
                Vector2 uvOffset = Vector2.zero;

                switch(a_iconTypeArray[i])
                {
                case BCR_TPS_ResultMain.EnemyIconType.TankMiss:                  color = this.m_missColor;      uvOffset = this.m_tankUVOffset; break;
                case BCR_TPS_ResultMain.EnemyIconType.TankDestruction:           color = this.m_killColor;      uvOffset = this.m_tankUVOffset; break;
                case BCR_TPS_ResultMain.EnemyIconType.HeliMiss:                  color = this.m_missColor;      uvOffset = this.m_heliUVOffset; break;
                case BCR_TPS_ResultMain.EnemyIconType.HeliDestruction:           color = this.m_killColor;      uvOffset = this.m_heliUVOffset; break;
                // An unlisted vehicle type stays white with a zero UV offset.
                default: break;
                }

                this.m_killIconVehicleArray[killIconVehicleIndex].SetColor(color);
                this.m_killIconVehicleArray[killIconVehicleIndex].SetUVOffsetScale(uvOffset, Vector2.one);
                this.m_killIconVehicleArray[killIconVehicleIndex].gameObject.SetActive(true);
                killIconVehicleIndex++;
            }
        }

        // Icons the loop did not reach are hidden, so a soldier count larger than the soldier
        // entries leaves the extra icons hidden.
        for (; killIconSoldierIndex < this.m_killIconSoldierArray.Length; ++killIconSoldierIndex)
        {
            this.m_killIconSoldierArray[killIconSoldierIndex].gameObject.SetActive(false);
        }

        for (; killIconVehicleIndex < this.m_killIconVehicleArray.Length; ++killIconVehicleIndex)
        {
            this.m_killIconVehicleArray[killIconVehicleIndex].gameObject.SetActive(false);
        }

        for (int i = 0; i < this.m_killBonusRowArray.Length; ++i)
        {
            // Each row reads count and points from the score slot named by its table entry; the
            // row dims itself when that count is zero.
            this.m_killBonusRowArray[i].ApplyData(KillBonusContentsTable[i].iconIndex, OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, KillBonusContentsTable[i].captionKey), OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Ingame, KillBonusContentsTable[i].descriptionKey), a_killBonusArray[(int)KillBonusContentsTable[i].killBonus].count, a_killBonusArray[(int)KillBonusContentsTable[i].killBonus].points);
        }

        this.m_totalPointsDisp.SetNumber(a_totalPoints);
    }

    private void CreateKillIconSoldier(int a_enemySoldierNum)
    {
        // A count of zero gives an empty array and no icons.
        this.m_killIconSoldierArray = new OBMEREX_MeshModifier[a_enemySoldierNum];
        float offsetY;
        // Above thirty soldiers the spacing is the maximum offset divided by the whole tens: 45
        // soldiers gives 136 / 4 = 34 with the default maximum, while thirty or fewer keep
        // m_killIconSoldierOffset.y. The divisor is at least 3 in this branch, so it is never
        // zero.
        if (a_enemySoldierNum > 30)
        {
            offsetY = this.m_killIconSoliderMaxOffsetY / (int)(a_enemySoldierNum / 10);
        }
        else
        {
            offsetY = this.m_killIconSoldierOffset.y;
        }

        for (int i = 0; i < this.m_killIconSoldierArray.Length; ++i)
        {
            GameObject item = UnityEngine.Object.Instantiate(this.m_killIconSoldierAsset) as GameObject;
            this.m_killIconSoldierArray[i] = item.GetComponent<OBMEREX_MeshModifier>();

            // Index i sits in column i % 10 and line i / 10; columns 0 to 4 go under the first
            // locator and 5 to 9 under the second, each group restarting at x = 0. Example with
            // default offsets and at most thirty soldiers: i = 17 lands under the second locator
            // at x = 29 * 2 = 58, y = -68.
            int x = (i % 10);
            int y = (int)(i / 10);
            Transform locator = (x < 5) ? this.m_killIconSoldierLocator0: this.m_killIconSoldierLocator1;

            item.transform.parent           = locator;
            Vector3 localPosition;
            localPosition.x = this.m_killIconSoldierOffset.x * (x % 5);
            localPosition.y = -offsetY * y;
            // Each line moves 0.2 further along negative z, so later lines sit at a different
            // depth from earlier ones.
            localPosition.z = -0.2f * y;
            item.transform.localPosition    = localPosition;
            item.transform.localRotation    = Quaternion.identity;
            item.transform.localScale       = Vector3.one;
        }
    }

#endregion -------------------- property

} // BCR_TPS_ResultKillPanel
