/*
 * Starts the Windows Forms application with MainForm2 as its main window.
 */
using System;
using System.Windows.Forms;

namespace App.Crystal
{
	internal static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on its UI thread.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.Run(new MainForm2());
		}
	}
}
