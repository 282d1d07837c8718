/*
 * Defines a report processor: CreateReport takes a session, subject and region profile, while
 * events signal step changes, log text, notifications and the end of processing.
 */
using System;
using Evderio.ZALLELIO.Perfection.RGO.Entities;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel.Interfaces
{
	public interface IRGOReportProcessor
	{
		void CreateReport(Session session, SubjectRF subjectRF, RGORegionProfile profile);

		string GetLog();


		event Action<int, int> OnStepChange;
		event Action<string> OnLog;
		event Action<string> StepNotification;
		event Action ProcessingEnd;
	}
}
