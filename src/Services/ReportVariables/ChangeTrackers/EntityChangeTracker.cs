/*
 * Mirrors edits to an entity's IsDefault, EntityIdentifier and Name into the report variables
 * linked to it by RootItemID. When the entity is the default one, it also updates the
 * document-wide default-entity variables. The handler is registered per entity through the generic
 * base, and the sender is cast to XbrlEntity to find the variables. Each Single lookup throws
 * unless exactly one matching variable exists, so those variables must already be in the container
 * when the property changes.
 */
using Data;
using EnsureThat;
using Services.Properties;
using Services.ReportVariables;
using System.ComponentModel;
using System.Linq;

namespace Services.ReportVariables.ChangeTrackers
{
	internal sealed class EntityChangeTracker : GenericChangeTrackerBase<XbrlEntity>, IEntityChangeTracker
	{
		private readonly IReportVariablesContainer _reportVariablesContainer;

		public EntityChangeTracker(IReportVariablesContainer reportVariablesContainer)
		{
			Ensure.That(reportVariablesContainer, "reportVariablesContainer").IsNotNull();

			_reportVariablesContainer = reportVariablesContainer;
		}

		protected override void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var entity = (XbrlEntity)sender;

			switch (e.PropertyName)
			{
				case "IsDefault":
					UpdateDefaultEntity(entity);
					break;
				case "EntityIdentifier":
					UpdateEntityIdentifier(entity);
					break;
				case "Name":
					UpdateEntityName(entity);
					break;
				default:
					break;
			}
		}

		private void UpdateDefaultEntity(XbrlEntity entity)
		{
			// Clearing IsDefault leaves the default variables untouched. They change only when an
			// entity becomes the default, taking its name and identifier.
			if (!entity.IsDefault)
				return;

			_reportVariablesContainer.ReportVariables.Single(v => v.VariableType == ReportVariableType.DefaultReportEntityName).Value = entity.Name;
			_reportVariablesContainer.ReportVariables.Single(v => v.VariableType == ReportVariableType.DefaultReportEntityIdentifier).Value = entity.EntityIdentifier;
		}

		private void UpdateEntityIdentifier(XbrlEntity entity)
		{
			_reportVariablesContainer.ReportVariables
				.Single(v => v.RootItemID == entity.Id && v.VariableType == ReportVariableType.EntityIdentifier).Value = entity.EntityIdentifier;

			if (!entity.IsDefault)
				return;

			_reportVariablesContainer.ReportVariables
				.Single(v => v.VariableType == ReportVariableType.DefaultReportEntityIdentifier).Value = entity.EntityIdentifier;
		}

		private void UpdateEntityName(XbrlEntity entity)
		{
			foreach (var variable in _reportVariablesContainer.ReportVariables.Where(v => v.RootItemID == entity.Id))
			{
				switch (variable.VariableType)
				{
					case ReportVariableType.EntityName:
						// Display names are rebuilt from the new name plus a resource label, so an
						// entity renamed Alpha gets "Alpha", a space, then the label.
						variable.DisplayName = entity.Name + " " + Resources.ReportVariableServiceEntityPropertyChangedNameLabel;
						variable.Value = entity.Name;
						break;
					case ReportVariableType.EntityIdentifier:
						variable.DisplayName = entity.Name + " " + Resources.ReportVariableServiceEntityPropertyChangedIdentifierLabel;
						break;
					default:
						break;
				}
			}

			if (!entity.IsDefault)
				return;

			_reportVariablesContainer.ReportVariables
				.Single(v => v.VariableType == ReportVariableType.DefaultReportEntityName).Value = entity.Name;
		}
	}
}
