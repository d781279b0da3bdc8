using System;
using SourceGrid.Cells.Views;
using SourceGrid.Cells.Controllers;

namespace SourceGrid.Planning
{
	/// <summary>
	/// Represent an interface for management appointments.
	/// </summary>
	public interface IAppointment
	{
		string Title {get;}
		IView View { get;}
		DateTime DateTimeStart {get;}
		DateTime DateTimeEnd {get;}

		/// <summary>
		/// Lets callers test whether a given moment falls within this appointment.
		/// </summary>
		bool ContainsDateTime(DateTime p_DateTime);

		IController Controller { get; set; }
	}
}
