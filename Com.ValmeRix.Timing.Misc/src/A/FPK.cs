namespace A
{
	/// <summary>
	/// Handler signature for status events carrying XUK arguments.
	/// </summary>
	public delegate void StatusEventHandler(object sender, XUK e);
}
