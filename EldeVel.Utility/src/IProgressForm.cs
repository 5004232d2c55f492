/*
 * Contract for a Windows Forms progress window exposing its bar, label, title and a stored
 * exception.
 */
using System.Windows.Forms;
using System;

namespace EldeVel.Utility
{
	public interface IProgressForm
	{
		ProgressBar JobProgress{get;}
		Label JobName { get; }
		string FormTitle { get;set;}
		Exception Exception { get; set;}
		void SetProgress( int newValue);
		void UpdateAll();
		void HideProgressForm();
		void ShowProgressForm();
	}
}
