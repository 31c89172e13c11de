using Xunit;
namespace Tests.Jobs
{
	public class OutaDebugTmp
	{
		[Fact]
		public void Dbg()
		{
			try { Play.Top2("Dbg1"); }
			catch (System.TimeoutException)
			{
				var f = typeof(BCF_OutGame_Top2).GetField("m_state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				var top = UnityEngine.Object.FindObjectOfType(typeof(BCF_OutGame_Top2));
				throw new System.Exception("state " + f.GetValue(top) + " sc " + OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange() + " close " + BCR_PopupManager.Instance.IsClose() + " input " + BCF_OutGame_StatusBar.Input());
			}
		}
	}
}
