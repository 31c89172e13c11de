using UnityEngine;
using Xunit;

namespace Tests.TPS
{
	public class MotionTests
	{
		[Theory]
		[InlineData(BCR_TPS_Interpolation.Type.Linear, 2.5f, 5f, 7.5f)]
		[InlineData(BCR_TPS_Interpolation.Type.Step, 0f, 0f, 0f)]
		[InlineData(BCR_TPS_Interpolation.Type.EaseIn2, 0.625f, 2.5f, 5.625f)]
		[InlineData(BCR_TPS_Interpolation.Type.EaseOut2, 4.375f, 7.5f, 9.375f)]
		[InlineData(BCR_TPS_Interpolation.Type.EaseInOut2, 1.25f, 5f, 8.75f)]
		public void TweenMovesAlongItsCurveAndEndsOnTheTarget(BCR_TPS_Interpolation.Type type, float quarter, float half, float threeQuarters)
		{
			Game.Start();
			BCR_TPS_TweenTransform tween = EngineHost.Create<BCR_TPS_TweenTransform>("Mover");
			tween.MoveToTime(new Vector3(10f, 0f, 0f), 1f, type, Space.Self);

			foreach (float x in new[] { quarter, half, threeQuarters })
			{
				EngineHost.Tick(0.25f);
				Assert.Equal(x, tween.transform.localPosition.x, 3);
				Assert.False(tween.IsMoveEnd());
			}
			EngineHost.Tick(0.25f);
			Assert.Equal(new Vector3(10f, 0f, 0f), tween.transform.localPosition);
			Assert.True(tween.IsMoveEnd());
		}

		[Fact]
		public void HeldMouseBecomesOneTouchThatBeginsMovesSwipesAndEnds()
		{
			Game.Start();
			EngineHost.SetScreenSize(1280, 720);
			BCR_TPS_Input.Initialize();

			Frame(100, 100, true);
			Assert.Equal(1, BCR_TPS_Input.GetTouchCount());
			Assert.Equal(TouchPhase.Began, BCR_TPS_Input.GetTouch(0).phase);
			Frame(100, 100, true);
			Assert.Equal(TouchPhase.Stationary, BCR_TPS_Input.GetTouch(0).phase);
			Assert.False(BCR_TPS_Input.IsSwipe(0));
			Frame(100, 160, true);
			Assert.Equal(TouchPhase.Moved, BCR_TPS_Input.GetTouch(0).phase);
			Assert.Equal(new Vector2(0f, 60f), BCR_TPS_Input.GetTouch(0).deltaPosition);
			Assert.True(BCR_TPS_Input.IsSwipe(0));
			Frame(100, 160, false);
			Assert.Equal(1, BCR_TPS_Input.GetTouchCount());
			Assert.Equal(TouchPhase.Ended, BCR_TPS_Input.GetTouch(0).phase);
			Frame(100, 160, false);
			Assert.Equal(0, BCR_TPS_Input.GetTouchCount());
			Assert.Equal(TouchPhase.Canceled, BCR_TPS_Input.GetTouch(0).phase);
		}

		// One frame as BCR_TPS_Manager runs it: the engine reads the mouse, then the manager reads the input.
		static void Frame(float x, float y, bool down)
		{
			EngineHost.SetMouse(x, y, down);
			EngineHost.Tick(0.02f);
			BCR_TPS_Input.Update();
		}
	}
}
