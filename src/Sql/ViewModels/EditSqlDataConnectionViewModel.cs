/*
 * Edits an existing SQL connection taken from the parent editor's selection, working on a copy so
 * the original changes only on save. The constructor takes a shallow copy and loads it into the
 * base form. The first disconnect swaps in a deep copy of the original, and later disconnects
 * close that copy. Saving writes the form values into the copy, injects them into the original,
 * marks it opened, passes it to the parent and stores the last server, database and schema.
 */
using System;
using System.Threading.Tasks;
using DataAdaptors.Common.GenericDataConnection;
using FluentValidation;
using Sql.Models;
using Sql.Properties;
using Services.Application.Contracts;

namespace Sql.ViewModels
{
	/// <summary>
	/// Provides functionality for editing a SQL connection, as well as possibility for connecting/disconnecting, exposes commands Save, Cancel, Connect
	/// </summary>
	internal sealed class EditSqlDataConnectionViewModel : SqlDataConnectionViewModelBase
	{
		/// <summary>
		/// True until the first disconnect replaces the shallow copy with a deep copy.
		/// </summary>
		private bool _isUsedShallowCopy;
		private readonly SqlDataConnection _oldConnection;
		private SqlDataConnection _newConnection;

		public override string SaveButtonText { get; } = Resources.SqlConnectionFormSaveButtonText;

		public EditSqlDataConnectionViewModel(
			SqlDataConnectionEditorViewModel parent,
			IBusyService busyService,
			Func<SqlDataConnection, SqlLogInViewModel> sqlLogInViewModelFactory)
			: base(parent, busyService, sqlLogInViewModelFactory)
		{
			_oldConnection = Parent.SelectedConnection;
			_newConnection = _oldConnection.ShallowCopy();
			_isUsedShallowCopy = true;
			Initialize(_newConnection);
		}

		protected override async Task DoConnectAsync()
		{
			await ConnectInternal(_newConnection);
		}

		protected override async Task DoSaveAsync()
		{
			using (GetBusyStateToken(Resources.SqlSavingConnectionBusyMessage))
			{
				await SavePropertiesToConnectionAsync(_newConnection);

				_oldConnection.InjectFrom(_newConnection);
				_oldConnection.State = ConnectionState.Opened;
				Parent.SaveConnection(_oldConnection, false);
                SaveLastDatabase();
			}
		}

		protected override void OnIsDisconnectedChanged()
		{
			if (!IsDisconnected)
			{
				return;
			}
			// The first disconnect builds a deep copy instead of calling Close, so the shallow
			// copy, whose references point at the original's objects, is never closed.
			if (_isUsedShallowCopy)
			{
				_newConnection = _oldConnection.DeepCopy();
				_isUsedShallowCopy = false;
			}
			else
			{
				_newConnection.Close();
			}
		}

		protected override IValidator GetValidator()
		{
			return new SqlDataConnectionViewModelValidator();
		}
	}
}
