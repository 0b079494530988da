namespace A
{
	/// <summary>
	/// Handler signature for status events carrying FunctionCallEventArgs arguments.
	/// </summary>
	public delegate void StatusEventHandler(object sender, FunctionCallEventArgs e);
}
