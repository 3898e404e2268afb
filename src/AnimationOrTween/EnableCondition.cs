/*
 * Three enable choices numbered from zero, so DoNothing is the default value.
 */
namespace AnimationOrTween
{
	public	enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}
}
