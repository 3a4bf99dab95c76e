/*
 * Queues ISKNAction objects, runs them either one after another or all at once, and keeps a
 * running total of their protocol counts. Each finished run appends its action's protocol to
 * Protocols. The Add handler sums that protocol's inserted, updated, deleted and error counts into
 * SummaryProtocol. Count changes on the summary set HasTotalCount, which together with the number
 * of actions decides HasActions. IsBusy gates the four commands, and each change to it re-queries
 * their CanExecute. ResetSummaryProtocol swaps in a fresh summary and must re-attach the handler
 * so that counting goes on.
 */
using RALRARIX.ISKN.Actions;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.MVVM;
using RALRARIX.Pro.Components.Protocols;
using ArcGIS.Desktop.Framework.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Windows;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using RALRARIX.ISKN.Properties;

namespace RALRARIX.ISKN.ImportAddIn.ViewModels
{
	public class ProcessViewModel : ObservableObject
	{
		private bool _isBusy = false;
		private bool _hasTotalCount = false;
		private bool _hasActions = false;


		public ProcessViewModel()
		{
			Protocols = new ObservableCollection<Protocol>();
			Protocols.CollectionChanged += Protocols_CollectionChanged;
			SummaryProtocol = new Protocol();
			SummaryProtocol.PropertyChanged += SummaryProtocol_PropertyChanged;
			Actions = new ObservableCollection<ISKNAction>();
			Actions.CollectionChanged += Actions_CollectionChanged;

			// Sample data for the designer: one action whose protocol holds four information
			// items.
			if (IsDesignMode)
			{
				var action = new ISKNAction(string.Empty, null) { Protocol = { ActionTitle = "Design Test" } };
				action.Protocol.AddItem(new ProtocolItem("design 1", ProtocolItemSeverity.Information));
				action.Protocol.AddItem(new ProtocolItem("design 2", ProtocolItemSeverity.Information));
				action.Protocol.AddItem(new ProtocolItem("design 3", ProtocolItemSeverity.Information));
				action.Protocol.AddItem(new ProtocolItem("design 4", ProtocolItemSeverity.Information));
				Protocols.Add(action.Protocol);
				Actions.Add(action);
			}
		}

		private void Actions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// HasActions stays true after the last action is removed, as long as the summary still
			// holds a nonzero count.
			if (Actions.Count > 0 || HasTotalCount)
				HasActions = true;
			else
				HasActions = false;
		}

		private void Protocols_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only additions are summed, and removing or clearing protocols subtracts nothing.
			// Last() is read as the new item because this class only appends. Example: a summary
			// with 5 inserted plus a protocol with 3 inserted gives 8.
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				SummaryProtocol.TotalInsertedCount += Protocols.Last().TotalInsertedCount;
				SummaryProtocol.TotalUpdatedCount += Protocols.Last().TotalUpdatedCount;
				SummaryProtocol.TotalDeletedCount += Protocols.Last().TotalDeletedCount;
				SummaryProtocol.TotalErrorCount += Protocols.Last().TotalErrorCount;
			}
		}

		private void SummaryProtocol_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(SummaryProtocol.TotalDeletedCount):
				case nameof(SummaryProtocol.TotalInsertedCount):
				case nameof(SummaryProtocol.TotalUpdatedCount):
				case nameof(SummaryProtocol.TotalErrorCount):
					// Any one nonzero count is enough. For example, only TotalErrorCount at 1
					// still gives true.
					if (SummaryProtocol.TotalDeletedCount > 0 || SummaryProtocol.TotalInsertedCount > 0 || SummaryProtocol.TotalUpdatedCount > 0 || SummaryProtocol.TotalErrorCount > 0)
						HasTotalCount = true;
					else
						HasTotalCount = false;
					break;
				default:
					break;
			}
		}

		public void ResetSummaryProtocol()
		{
			// The flag is cleared here directly because replacing the instance raises no count
			// change. Protocols is not cleared, so earlier protocols are not summed again.
			HasTotalCount = false;
			SummaryProtocol = new Protocol();
			// Without this, later additions to Protocols would add to the new summary but never
			// update HasTotalCount.
			SummaryProtocol.PropertyChanged += SummaryProtocol_PropertyChanged;
		}

		#region Command CancelCommand

		private DelegateCommand _cancelCommand;

		public DelegateCommand CancelCommand
		{
			get
			{
				// Created on first use; the IsBusy setter also touches it through
				// RaiseCanExecuteChanged.
				return _cancelCommand ?? (_cancelCommand = new DelegateCommand(parameter => OnCancelExecute(parameter), parameter => CanCancelExecute()));
			}
		}

		/// <summary>
		/// methode to check weather the CancelCommand Command can be execute or not
		/// </summary>
		private bool CanCancelExecute()
		{
			// Cancel is enabled only while busy, the opposite of the close commands.
			if (IsBusy)
				return true;
			else
				return false;
		}

		/// <summary>
		/// methode to cancel the given action after confirmation
		/// </summary>
		private void OnCancelExecute(object parameter)
		{
			var wasBusy = IsBusy;
			// While the confirmation dialog is open, the busy flag disables the close commands.
			IsBusy = true;
			try
			{
				var result = ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show(Resources.MSG_CANCEL_ACTION, Resources.CAPTION_CANCEL, MessageBoxButton.YesNo, MessageBoxImage.Question);
				if (result == MessageBoxResult.Yes)
				{
					// The command parameter must be the ISKNAction to cancel.
					var selAction = parameter as ISKNAction;
					selAction.Cancel();
				}
			}
			finally
			{
				// Only this method's own setting is undone: the actions still run, and a run that
				// ended while the dialog was open has cleared the flag already.
				if (!wasBusy)
					IsBusy = false;
			}
		}
		#endregion Command CancelCommand

		#region Command CloseActionCommand

		private DelegateCommand _closeActionCommand;

		public DelegateCommand CloseActionCommand
		{
			get
			{
				return _closeActionCommand ?? (_closeActionCommand = new DelegateCommand(parameter => OnCloseActionExecute(parameter), parameter => CanCloseActionExecute(parameter)));
			}
		}

		/// <summary>
		/// methode to check weather the CloseActionCommand Command can be execute or not
		/// </summary>
		private bool CanCloseActionExecute(object parameter)
		{

			var param = parameter as ISKNAction;
			// An action can be closed once it has finished or was skipped, and only while nothing
			// is busy.
			if (param != null && (param.IsFinished || param.Status == ActionStatus.Skipped) && !IsBusy)
				return true;
			else
				return false;
		}

		/// <summary>
		/// methode to remove the given action from the list
		/// </summary>
		private void OnCloseActionExecute(object parameter)
		{
			IsBusy = true;
			try
			{
				var param = parameter as ISKNAction;
				// Removing the action raises Actions_CollectionChanged, which recomputes
				// HasActions.
				Actions.Remove(param);
			}
			finally
			{
				IsBusy = false;
			}
		}
		#endregion Command CloseActionCommand

		#region Command CloseSummaryCommand

		private DelegateCommand _closeSummaryCommand;

		public DelegateCommand CloseSummaryCommand
		{
			get
			{
				return _closeSummaryCommand ?? (_closeSummaryCommand = new DelegateCommand(parameter => OnCloseSummaryExecute(parameter), parameter => CanCloseSummaryExecute()));
			}
		}

		/// <summary>
		/// methode to reset the summary protocol
		/// </summary>
		private void OnCloseSummaryExecute(object parameter)
		{
			IsBusy = true;
			try
			{
				ResetSummaryProtocol();
			}
			finally
			{
				// Recomputed here because resetting the summary leaves Actions untouched, so its
				// change handler does not fire.
				if (Actions.Count > 0 || HasTotalCount)
					HasActions = true;
				else
					HasActions = false;
				IsBusy = false;
			}
		}

		/// <summary>
		/// methode to check weather the CloseSummaryCommand Command can be execute or not
		/// </summary>
		private bool CanCloseSummaryExecute()
		{
			if (IsBusy)
				return false;
			else
				return true;
		}
		#endregion Command CloseSummaryCommand
		#region Command CloseAllCommand

		private DelegateCommand _closeAllCommand;

		public DelegateCommand CloseAllCommand
		{
			get
			{
				return _closeAllCommand ?? (_closeAllCommand = new DelegateCommand(parameter => OnCloseAllExecute(parameter), parameter => CanCloseAllExecute()));
			}
		}

		/// <summary>
		/// methode to remove all actions and reset the summary protocol
		/// </summary>
		private void OnCloseAllExecute(object parameter)
		{

			try
			{
				IsBusy = true;
				// Clear runs the Actions handler before the summary is reset, while HasTotalCount
				// is still the old value. The finally block therefore recomputes HasActions
				// afterwards.
				Actions.Clear();
				ResetSummaryProtocol();
			}
			finally
			{
				if (Actions.Count > 0 || HasTotalCount)
					HasActions = true;
				else
					HasActions = false;
				IsBusy = false;
			}
		}

		/// <summary>
		/// methode to check weather the CloseAllCommand Command can be execute or not
		/// </summary>
		private bool CanCloseAllExecute()
		{
			if (IsBusy)
				return false;
			else
				return true;
		}

		#endregion Command CloseAllCommand

		public bool IsBusy
		{
			get
			{
				return _isBusy;
			}
			set
			{
				_isBusy = value;
				OnPropertyChanged();
				// Each change to IsBusy, even to the same value, refreshes all four commands.
				CancelCommand.RaiseCanExecuteChanged();
				CloseActionCommand.RaiseCanExecuteChanged();
				CloseSummaryCommand.RaiseCanExecuteChanged();
				CloseAllCommand.RaiseCanExecuteChanged();
			}
		}

		public ObservableCollection<ISKNAction> Actions { get; set; }

		public ObservableCollection<Protocol> Protocols { get; set; }

		private Protocol _summaryProtocol;
		public Protocol SummaryProtocol
		{
			get { return _summaryProtocol; }
			set
			{
				_summaryProtocol = value;
				OnPropertyChanged();
			}
		}

		public bool HasTotalCount
		{
			get
			{
				return _hasTotalCount;
			}
			set
			{
				_hasTotalCount = value;
				OnPropertyChanged();
			}
		}

		public bool HasActions
		{
			get
			{
				return _hasActions;
			}
			set
			{
				_hasActions = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// Exceptions from the action are written only to debug output and yield false. The
		/// protocol is added in every case, so counts from a failed run still enter the summary.
		/// </summary>
		public async Task<bool> StartBackgroundAction(ISKNAction action)
		{
			bool isFinished = false;

			try
			{
				await action.StartBackgroundAsync();
				isFinished = true;
			}
			catch (Exception ex)
			{
				Debug.WriteLine("Exception Message : " + ex.Message);
			}
			finally
			{
				Protocols.Add(action.Protocol);
			}
			return isFinished;

		}
		/// <summary>
		/// Same pattern as StartBackgroundAction, but awaits StartAsync.
		/// </summary>
		public async Task<bool> StartAction(ISKNAction action)
		{
			bool isFinished = false;

			try
			{
				await action.StartAsync();
				isFinished = true;
			}
			catch (Exception ex)
			{
				Debug.WriteLine("Exception Message : " + ex.Message);
			}
			finally
			{
				Protocols.Add(action.Protocol);
			}
			return isFinished;

		}

		public async Task ProcessActions()
		{
			foreach (var action in Actions)
			{
				// Runs queued actions one at a time. The first one that returns false stops the
				// batch. Example: with A, B and C queued, if B throws, C is skipped while A keeps
				// its result.
				if (action.Status == ActionStatus.InQueue && !await StartAction(action))
				{
					// The inner pass goes over all actions, but only those still InQueue are
					// skipped.
					foreach (var nextAction in Actions)
					{
						// there was an exception
						// so cancel all remaining
						if (nextAction.Status == ActionStatus.InQueue)
							nextAction.SkipAction();
					}
					break;
				}
			}
		}

		/// <summary>
		/// Every queued action is started before any is awaited, so they run concurrently. A
		/// failure only makes its own task return false and does not skip the others.
		/// </summary>
		public async Task ProcessBackgroundActions()
		{
			var tasks = new List<Task>();
			foreach (var action in Actions)
			{
				if (action.Status == ActionStatus.InQueue)
				{
					var task = StartBackgroundAction(action);
					tasks.Add(task);
				}
			}
			// Completes once every started action has finished and added its protocol.
			await Task.WhenAll(tasks);
		}
	}
}
