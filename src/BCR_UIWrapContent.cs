/// <summary>
/// Wrap content whose index range is set from code, and whose wrapping can be held, e.g. while
/// rows are being moved by tweens or while every row fits and the list scrolls plainly.
/// </summary>
public class BCR_UIWrapContent : UIWrapContent
{
	/// <summary>
	/// While false, the rows are not moved round or refilled when the view scrolls.
	/// </summary>
	public bool UpdateWrapContent = true;

	/// <summary>
	/// Sets the range of real indices the rows wrap through, e.g. -9 and 0 for ten rows counted
	/// downwards.
	/// </summary>
	public void SetIndex(int _minIndex, int _maxIndex)
	{
		minIndex = _minIndex;
		maxIndex = _maxIndex;
	}

	public override void WrapContent()
	{
		if (!UpdateWrapContent)
		{
			return;
		}
		base.WrapContent();
	}
}
