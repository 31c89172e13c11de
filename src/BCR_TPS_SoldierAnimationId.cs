/// <summary>
/// Soldier animation ids. Each value indexes the clip list of every subset of
/// BCR_TPS_SoldierAnimationParameter and the speed tables of BCR_TPS_SoldierAnimation, which hold
/// 67 entries, so every value must stay below 67.
/// </summary>
public enum BCR_TPS_SoldierAnimationId
{
	Stand,
	Crouch,
	Aim,
	Walk,
	Run,
	RunAim,
	RunAimL,
	RunAimR,
	RunAttack,
	Attack,
	TurnBack,
	CrouchToCrouch,

	ContinueLoop,
	RunContinueLoop,
	AimToContinue,
	CrouchToContinue,
	RunToContinue,
	ContinueToCrouch,
	ContinueToDead,
	RunContinueToDead,

	DamageAim,
	DamageCrouch,
	DamageRun,

	Dead,
	Dead2,
	Dead3,
	Dead4,
	Dead5,
	DeadRun,
	DeadFall,
	DeadSit,
	DeadSitExtra,
	DeadExtra,
	DeadCollapse,

	ReloadStand,
	ReloadStand_In,
	ReloadStand_Loop,
	ReloadStand_Out,
	ReloadCrouch,
	ReloadCrouch_In,
	ReloadCrouch_Loop,
	ReloadCrouch_Out,
	ReloadRun,
	ReloadRun_In,
	ReloadRun_Loop,
	ReloadRun_Out,

	WeaponChangeStand,
	WeaponChangeCrouch,
	WeaponChangeRun,

	StandSkill,
	CrouchSkill,

	ResultStay,
	ResultGoodIn,
	ResultGoodLoop,
	ResultNormalIn,
	ResultNormalLoop,
	ResultBadIn,
	ResultBadLoop,
}
