namespace DRARINIX.GooglePlay.Utility
{
	public interface IAppIsInUseCheck
	{
		bool HasUserStartedUsing();
	}
}
