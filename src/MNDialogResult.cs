/// <summary>
/// Enum of dialog outcomes: yes, no, rated, remind, declined and closed.
/// </summary>
public enum MNDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED,
}
