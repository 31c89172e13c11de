/*
 * Out-game scene component whose initialization check always returns true.
 */
using UnityEngine;

/*!
 * @brief アウトゲームセーブシステム.
 */
public class BCR_OutGame_System : BCR_OutGame_Base
{
	protected override void Start()
	{
		base.Start();
	}

	public override bool IsInitialized()
	{
		return true;
	}
};
