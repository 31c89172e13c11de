using BCR.Network.Task;
using UnityEngine;
using Xunit;

namespace Tests.MasterData
{
	public class ParamTests
	{
		[Fact]
		public void ShippedTablesLoadThroughTheAssetManagerAndReachTheUserData()
		{
			string dir = Game.Start();
			Game.Managers();
			BCR_UserData user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
			user.Receive(new UserCharacter { id = 1, clv = 2 }, true);
			Assert.Null(user.Character().GetParam());

			Game.LoadParams(dir);

			BCR_ParamManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance;
			Assert.Equal(300, param.GetSingleBattle(10).timeout);
			Assert.Equal(11, param.GetCharacter(3).unlock_id);
			Assert.Equal(10, param.GetConstValue(BCR_Define_ConstValue.LIMIT_CHARA_LEVEL));
			Assert.Equal(1, user.Character().GetParam().id);
			Assert.Equal(1050, user.Character().GetLife());
		}
	}
}
