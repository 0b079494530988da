namespace A
{
	/// <summary>
	/// Preferences that keep the protected-features password (the name the framework's windows use for
	/// <see cref="IPasswordProtected"/>).
	/// </summary>
	public interface RLL : IPasswordProtected
	{
	}
}
