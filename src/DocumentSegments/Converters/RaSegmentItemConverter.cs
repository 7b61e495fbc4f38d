/*
 * Converts document-segment items between three layers: data models (RaSegment, RaSegmentFolder
 * and their hierarchy root), hierarchy commands, and view models. The constructor registers
 * converter lambdas on ValueInjecter's Mapper, and the public ToViewModel, ToModel, Map and Clone
 * methods either call those maps or copy properties with InjectFrom. Most public methods take an
 * interface or base type, check the concrete type with `as`, and hand off to a private typed
 * overload, throwing InvalidOperationException when the type or pairing is not one they know. Edit
 * and view-model refreshes build a temporary object through a map and then copy it into the
 * existing instance, skipping properties such as Parent, Children and Order so the item's place in
 * the tree is kept.
 */
using DocumentSegments.Repositories;
using DocumentSegments.ViewModels;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using Unity;
using Unity.Resolution;
using Omu.ValueInjecter;
using Omu.ValueInjecter.Injections;
using Common.CustomInjections;
using EnsureThat;
using MoreLinq;
using System;
using System.Linq;
using SegmentFolderType = DocumentSegments.Services.Hierarchy.CommandsAndQueries.SegmentFolderType;

namespace DocumentSegments.Converters
{
    /// <summary>
    /// Each value this class returns or fills is built by the maps registered in the constructor,
    /// so Mapper.Map calls work only after an instance exists.
    /// </summary>
    internal sealed class RaSegmentItemConverter : IRaSegmentItemConverter
    {
        /// <summary>
        /// Used only to turn a SuppressionRuleId on a command into a SuppressionRule model.
        /// </summary>
        private readonly ISuppressionRuleRepository _suppressionRuleRepository;
        /// <summary>
        /// Resolves view-model instances inside the model-to-view-model maps, and the hierarchy
        /// root view model with a constructor override.
        /// </summary>
        private readonly IUnityContainer _container;

        public RaSegmentItemConverter(ISuppressionRuleRepository suppressionRuleRepository, IUnityContainer container)
        {
            Ensure.That(suppressionRuleRepository, nameof(suppressionRuleRepository)).IsNotNull();
            Ensure.That(container, nameof(container)).IsNotNull();

            _suppressionRuleRepository = suppressionRuleRepository;
            _container = container;

            // Registration happens here because the lambdas capture this instance's container and
            // repository fields.
            CreateMaps();
        }

        private void CreateMaps()
        {
            CreateModelToViewModelMaps();
            CreateCommandToModelMaps();
        }

        private void CreateModelToViewModelMaps()
        {
            // The page-number settings go through a view model resolved separately, which is then
            // copied into the destination's own PageNumberSettings object instead of replacing
            // that reference.
            Mapper.AddMap<Data.DocumentSegments.RaSegment, IRaSegmentViewModel>(src =>
            {
                var pageNumberSettingsViewModel = _container.Resolve<IPageNumberSettingsViewModel>();
                pageNumberSettingsViewModel.InjectFrom(src.PageNumberSettings);

                var destinationViewModel = _container.Resolve<IRaSegmentViewModel>();
                destinationViewModel.InjectFrom(src);
                // Runs after the default same-name, same-type copy, so values this custom
                // injection writes take precedence over it.
                destinationViewModel.InjectFrom<NullableFlatLoopInjection>(src);
                destinationViewModel.PageNumberSettings.InjectFrom(pageNumberSettingsViewModel);

                return destinationViewModel;
            });

            Mapper.AddMap<Data.DocumentSegments.RaSegmentFolder, IRaSegmentFolderViewModel>(src =>
            {
                var destinationViewModel = _container.Resolve<IRaSegmentFolderViewModel>();
                destinationViewModel.InjectFrom(src);
                destinationViewModel.InjectFrom<NullableFlatLoopInjection>(src);
                // Copied by hand because the data and view-model SegmentFolderType enums are
                // different types, so the default injection skips the property.
                destinationViewModel.SegmentFolderType = GetViewModelSegmentFolderType(src.SegmentFolderType);

                return destinationViewModel;
            });
        }

        private void CreateCommandToModelMaps()
        {
            Mapper.AddMap<AddNewSegmentCommand, Data.DocumentSegments.RaSegment>(src =>
            {
                // The Id is passed to the constructor rather than injected; all other matching
                // properties are then copied from the command.
                var destinationModel = new Data.DocumentSegments.RaSegment(src.Id);
                destinationModel.InjectFrom(src);
                // ValueInjecter's unflattening fills nested objects from prefixed source names,
                // which is how the command's flat page-number fields reach the model's nested
                // settings; the folder maps leave this step out.
                destinationModel.InjectFrom<UnflatLoopInjection>(src);
                // A null id gives a null rule; otherwise the repository lookup decides the value.
                destinationModel.SuppressionRule = GetSuppressionRule(src.SuppressionRuleId);

                return destinationModel;
            });

            Mapper.AddMap<AddNewSegmentFolderCommand, Data.DocumentSegments.RaSegmentFolder>(src =>
            {
                var destinationModel = new Data.DocumentSegments.RaSegmentFolder(src.Id);
                destinationModel.InjectFrom(src);
                destinationModel.SuppressionRule = GetSuppressionRule(src.SuppressionRuleId);
                // Converted explicitly because the services and data SegmentFolderType enums are
                // different types; any value other than Grouping or Variation throws.
                destinationModel.SegmentFolderType = GetModelSegmentFolderType(src.SegmentFolderType);

                return destinationModel;
            });

            // Builds a complete standalone model from an edit command; the private
            // Map(EditSegmentCommand, RaSegment) uses it only as a temporary source for updating
            // an existing model.
            Mapper.AddMap<EditSegmentCommand, Data.DocumentSegments.RaSegment>(src =>
            {
                var destinationModel = new Data.DocumentSegments.RaSegment(src.Id);
                destinationModel.InjectFrom(src);
                destinationModel.InjectFrom<UnflatLoopInjection>(src);
                destinationModel.SuppressionRule = GetSuppressionRule(src.SuppressionRuleId);

                return destinationModel;
            });

            Mapper.AddMap<EditSegmentFolderCommand, Data.DocumentSegments.RaSegmentFolder>(src =>
            {
                var destinationModel = new Data.DocumentSegments.RaSegmentFolder(src.Id);
                destinationModel.InjectFrom(src);
                destinationModel.SuppressionRule = GetSuppressionRule(src.SuppressionRuleId);
                destinationModel.SegmentFolderType = GetModelSegmentFolderType(src.SegmentFolderType);

                return destinationModel;
            });
        }

        /// <summary>
        /// Picks the segment overload first and the folder overload second; any other
        /// IRaSegmentItem implementation throws.
        /// </summary>
        public IRaSegmentItemViewModel ToViewModel(Data.DocumentSegments.IRaSegmentItem model)
        {
            Ensure.That(model, nameof(model)).IsNotNull();

            var segment = model as Data.DocumentSegments.RaSegment;
            var segmentFolder = model as Data.DocumentSegments.RaSegmentFolder;

            if (segment != null)
            {
                return ToViewModel(segment);
            }

            if (segmentFolder != null)
            {
                return ToViewModel(segmentFolder);
            }

            throw new InvalidOperationException("Unknown segment item");
        }

        public IRaSegmentHierarchyRootViewModel ToViewModel(Data.DocumentSegments.IRaSegmentHierarchyRoot model, Models.DocumentType documentType)
        {
            Ensure.That(model, nameof(model)).IsNotNull();

            // Unity's ParameterOverride passes the converted document type to the constructor
            // parameter named documentType; only Id and Name are copied from the model, so the
            // root view model starts with nothing else from it.
            var documentSegmentHierarchyRootViewModel = _container.Resolve<IRaSegmentHierarchyRootViewModel>(
                new ParameterOverride("documentType", GetViewModelDocumentType(documentType)));
            documentSegmentHierarchyRootViewModel.Id = model.Id;
            documentSegmentHierarchyRootViewModel.Name = model.Name;

            return documentSegmentHierarchyRootViewModel;
        }

        /// <summary>
        /// Builds the view model directly, copying just Id, Name and Order.
        /// </summary>
        public SuppressionRuleViewModel ToViewModel(Data.DocumentSegments.SuppressionRule model)
        {
            Ensure.That(model, nameof(model)).IsNotNull();

            return new SuppressionRuleViewModel()
            {
                Id = model.Id,
                Name = model.Name,
                Order = model.Order
            };
        }

        /// <summary>
        /// Dispatches on the concrete command type; a command derived from
        /// AddNewSegmentItemCommandBase that is neither kind throws.
        /// </summary>
        public Data.DocumentSegments.IRaSegmentItem ToModel(AddNewSegmentItemCommandBase command)
        {
            Ensure.That(command, nameof(command)).IsNotNull();

            var addNewSegmentCommand = command as AddNewSegmentCommand;
            var addNewSegmentFolderCommand = command as AddNewSegmentFolderCommand;

            if (addNewSegmentCommand != null)
            {
                return ToModel(addNewSegmentCommand);
            }

            if (addNewSegmentFolderCommand != null)
            {
                return ToModel(addNewSegmentFolderCommand);
            }

            throw new InvalidOperationException("Unknown command");
        }

        /// <summary>
        /// Copies dialog values onto an existing command; the later steps overwrite what the
        /// injections wrote.
        /// </summary>
        public void Map(ICreateNewSegmentDialogViewModel source, AddNewSegmentCommand destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            destination.InjectFrom(source);
            destination.InjectFrom<NullableFlatLoopInjection>(source);
            // Name is replaced with its trimmed form, e.g. "  Intro " becomes "Intro".
            destination.Name = GetTrimmedSourceName(source);
        }

        public void Map(ICreateNewSegmentFolderDialogViewModel source, AddNewSegmentFolderCommand destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            destination.InjectFrom(source);
            destination.InjectFrom<NullableFlatLoopInjection>(source);
            destination.Name = GetTrimmedSourceName(source);
            // Needed because the view-model and services SegmentFolderType enums differ in type
            // and the injections do not convert between them.
            destination.SegmentFolderType = GetServicesSegmentFolderType(source.SegmentFolderType);
        }

        public void Map(IEditSegmentDialogViewModel source, EditSegmentCommand destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            destination.InjectFrom(source);
            destination.InjectFrom<NullableFlatLoopInjection>(source);
            destination.Name = GetTrimmedSourceName(source);
        }

        public void Map(IEditSegmentFolderDialogViewModel source, EditSegmentFolderCommand destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            destination.InjectFrom(source);
            destination.InjectFrom<NullableFlatLoopInjection>(source);
            destination.Name = GetTrimmedSourceName(source);
            destination.SegmentFolderType = GetServicesSegmentFolderType(source.SegmentFolderType);
        }

        /// <summary>
        /// The command and model must be the matching pair: an edit-segment command with a
        /// RaSegment, or an edit-folder command with a RaSegmentFolder; a mixed pair throws with
        /// both runtime types in the message.
        /// </summary>
        public void Map(EditSegmentItemCommandBase source, Data.DocumentSegments.IRaSegmentItem destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            var editSegmentFolderCommand = source as EditSegmentFolderCommand;
            var editSegmentCommand = source as EditSegmentCommand;

            var raSegment = destination as Data.DocumentSegments.RaSegment;
            var raSegmentFolder = destination as Data.DocumentSegments.RaSegmentFolder;

            if (editSegmentCommand != null && raSegment != null)
            {
                Map(editSegmentCommand, raSegment);
            }
            else if (editSegmentFolderCommand != null && raSegmentFolder != null)
            {
                Map(editSegmentFolderCommand, raSegmentFolder);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Unknown source and destination mix. Expected combinations (source + destination): {0} + {1}, {2} + {3}. Source type is {4} and destination type is {5}.",
                    nameof(EditSegmentCommand),
                    nameof(Data.DocumentSegments.RaSegment),
                    nameof(EditSegmentFolderCommand),
                    nameof(Data.DocumentSegments.RaSegmentFolder),
                    source.GetType(),
                    destination.GetType()));
            }
        }

        /// <summary>
        /// Copies between two models of the same kind; a segment-to-folder or folder-to-segment
        /// pair throws.
        /// </summary>
        public void Map(Data.DocumentSegments.IRaSegmentItem source, Data.DocumentSegments.IRaSegmentItem destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            var sourceSegment = source as Data.DocumentSegments.RaSegment;
            var sourceSegmentFolder = source as Data.DocumentSegments.RaSegmentFolder;

            var destinationSegment = destination as Data.DocumentSegments.RaSegment;
            var destinationSegmentFolder = destination as Data.DocumentSegments.RaSegmentFolder;

            if (sourceSegment != null && destinationSegment != null)
            {
                Map(sourceSegment, destinationSegment);
            }
            else if (sourceSegmentFolder != null && destinationSegmentFolder != null)
            {
                Map(sourceSegmentFolder, destinationSegmentFolder);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Unknown source and destination mix. Expected combinations (source + destination): {0} + {1}, {2} + {3}. Source type is {4} and destination type is {5}.",
                    nameof(Data.DocumentSegments.RaSegment),
                    nameof(Data.DocumentSegments.RaSegment),
                    nameof(Data.DocumentSegments.RaSegmentFolder),
                    nameof(Data.DocumentSegments.RaSegmentFolder),
                    source.GetType(),
                    destination.GetType()));
            }
        }

        /// <summary>
        /// Behaves like the segment-to-segment Map but also leaves the destination's
        /// ShouldBeIncludedInHiddenSection and IsHidden values unchanged.
        /// </summary>
        public void MapExceptHiddenProperties(Data.DocumentSegments.RaSegment source, Data.DocumentSegments.RaSegment destination)
        {
            Map(source, destination,
                nameof(Data.DocumentSegments.RaSegment.ShouldBeIncludedInHiddenSection), nameof(Data.DocumentSegments.RaSegment.IsHidden));
        }

        /// <summary>
        /// Refreshes an existing view model from a model by building a fresh one through the
        /// registered map and copying it over.
        /// </summary>
        public void Map(Data.DocumentSegments.IRaSegment source, IRaSegmentViewModel destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            var destinationViewModel = Mapper.Map<IRaSegmentViewModel>(source);

            // Parent and NameEditor are skipped so the existing view model keeps its place in the
            // view tree and its editor.
            destination.InjectFrom(new PropertyInjection(new string[] { nameof(destination.Parent), nameof(destination.NameEditor) }),
                destinationViewModel);
            // Settings are copied into the destination's existing PageNumberSettings object member
            // by member.
            destination.PageNumberSettings.InjectFrom(destinationViewModel.PageNumberSettings);
        }

        public void Map(Data.DocumentSegments.IRaSegmentFolder source, IRaSegmentFolderViewModel destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            var destinationViewModel = Mapper.Map<IRaSegmentFolderViewModel>(source);

            // Parent, Children and NameEditor are skipped, so the folder's child view models and
            // editor stay as they are.
            destination.InjectFrom(new PropertyInjection(new string[] { nameof(destination.Parent), nameof(destination.Children), nameof(destination.NameEditor) }),
                destinationViewModel);
        }

        /// <summary>
        /// Fills an edit dialog from the segment view model, including the nested page-number
        /// settings, which the top-level injection does not fill member by member.
        /// </summary>
        public void Map(IRaSegmentViewModel source, IEditSegmentDialogViewModel destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            destination.InjectFrom(source);
            destination.PageNumberSettings.InjectFrom(source.PageNumberSettings);
        }

        public void Map(IRaSegmentFolderViewModel source, IEditSegmentFolderDialogViewModel destination)
        {
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            destination.InjectFrom(source);
        }

        /// <summary>
        /// The clone has the same Id and copied values but no Parent; a cloned folder also gets no
        /// Children copied, so the result is detached from the tree.
        /// </summary>
        public Data.DocumentSegments.IRaSegmentItem Clone(Data.DocumentSegments.IRaSegmentItem segmentItem)
        {
            Ensure.That(segmentItem, nameof(segmentItem)).IsNotNull();

            var segment = segmentItem as Data.DocumentSegments.RaSegment;
            var segmentFolder = segmentItem as Data.DocumentSegments.RaSegmentFolder;

            if (segment != null)
            {
                var clonedSegment = new Data.DocumentSegments.RaSegment(segment.Id);
                Map(segment, clonedSegment);

                return clonedSegment;
            }

            if (segmentFolder != null)
            {
                var clonedSegmentFolder = new Data.DocumentSegments.RaSegmentFolder(segmentFolder.Id);
                Map(segmentFolder, clonedSegmentFolder);

                return clonedSegmentFolder;
            }

            throw new InvalidOperationException("Unsupported segment item type: " + segmentItem.GetType());
        }

        private Data.DocumentSegments.RaSegment ToModel(AddNewSegmentCommand command)
        {
            return Mapper.Map<Data.DocumentSegments.RaSegment>(command);
        }

        private Data.DocumentSegments.RaSegmentFolder ToModel(AddNewSegmentFolderCommand command)
        {
            return Mapper.Map<Data.DocumentSegments.RaSegmentFolder>(command);
        }

        private IRaSegmentViewModel ToViewModel(Data.DocumentSegments.RaSegment model)
        {
            return Mapper.Map<IRaSegmentViewModel>(model);
        }

        private IRaSegmentFolderViewModel ToViewModel(Data.DocumentSegments.RaSegmentFolder model)
        {
            return Mapper.Map<IRaSegmentFolderViewModel>(model);
        }

        /// <summary>
        /// The registered edit map builds a temporary model that resolves the suppression rule and
        /// unflattens page-number settings; it is then copied into the existing destination.
        /// </summary>
        private void Map(EditSegmentCommand source, Data.DocumentSegments.RaSegment destination)
        {
            var destinationModel = Mapper.Map<Data.DocumentSegments.RaSegment>(source);

            // Parent and Order are skipped, so an edit changes content while the segment keeps its
            // position in the hierarchy.
            destination.InjectFrom(new PropertyInjection(new string[] { nameof(destination.Parent), nameof(destination.Order) }),
                destinationModel);
            // Settings are copied member by member into the destination's own PageNumberSettings
            // object.
            destination.PageNumberSettings.InjectFrom(destinationModel.PageNumberSettings);
        }

        private void Map(EditSegmentFolderCommand source, Data.DocumentSegments.RaSegmentFolder destination)
        {
            var destinationModel = Mapper.Map<Data.DocumentSegments.RaSegmentFolder>(source);

            // Children is skipped as well as Parent and Order, so editing a folder never replaces
            // its contents.
            destination.InjectFrom(new PropertyInjection(new string[] { nameof(destination.Parent), nameof(destination.Children), nameof(destination.Order) }),
                destinationModel);
        }

        /// <summary>
        /// Parent is always ignored; callers add further property names, e.g.
        /// MapExceptHiddenProperties adds the two hidden-state properties, giving three ignored
        /// names.
        /// </summary>
        private void Map(Data.DocumentSegments.RaSegment source, Data.DocumentSegments.RaSegment destination,
            params string[] additionalPropertiesToIgnore)
        {
            var propertiesToIgnore = new string[] { nameof(Data.DocumentSegments.RaSegment.Parent) }
                .Concat(additionalPropertiesToIgnore);

            destination.InjectFrom(new PropertyInjection(propertiesToIgnore.ToArray()), source);
            // Copies the settings' values into the destination's own PageNumberSettings object
            // after the top-level injection.
            destination.PageNumberSettings.InjectFrom(source.PageNumberSettings);
        }

        /// <summary>
        /// Copies every matching property except Parent and Children.
        /// </summary>
        private void Map(Data.DocumentSegments.RaSegmentFolder source, Data.DocumentSegments.RaSegmentFolder destination)
        {
            destination.InjectFrom(new PropertyInjection(new string[] { nameof(Data.DocumentSegments.RaSegmentFolder.Parent),
                nameof(Data.DocumentSegments.RaSegmentFolder.Children) }),
                source);
        }

        /// <summary>
        /// Services enum to data enum; the switch covers only Grouping and Variation, and any other
        /// value throws.
        /// </summary>
        private static Data.DocumentSegments.SegmentFolderType GetModelSegmentFolderType(SegmentFolderType segmentFolderType)
        {
            switch (segmentFolderType)
            {
                case SegmentFolderType.Grouping:
                    return Data.DocumentSegments.SegmentFolderType.Grouping;
                case SegmentFolderType.Variation:
                    return Data.DocumentSegments.SegmentFolderType.Variation;
                default:
                    throw new InvalidOperationException("Unknown SegmentFolderType");
            }
        }

        /// <summary>
        /// Data enum to view-model enum, with the same two cases and the same throw for any other
        /// value.
        /// </summary>
        private static ViewModels.SegmentFolderType GetViewModelSegmentFolderType(Data.DocumentSegments.SegmentFolderType segmentFolderType)
        {
            switch (segmentFolderType)
            {
                case Data.DocumentSegments.SegmentFolderType.Grouping:
                    return ViewModels.SegmentFolderType.Grouping;
                case Data.DocumentSegments.SegmentFolderType.Variation:
                    return ViewModels.SegmentFolderType.Variation;
                default:
                    throw new InvalidOperationException("Unknown SegmentFolderType");
            }
        }

        /// <summary>
        /// View-model enum to services enum, used when dialog values go into folder commands.
        /// </summary>
        private SegmentFolderType GetServicesSegmentFolderType(ViewModels.SegmentFolderType segmentFolderType)
        {
            switch (segmentFolderType)
            {
                case ViewModels.SegmentFolderType.Grouping:
                    return SegmentFolderType.Grouping;
                case ViewModels.SegmentFolderType.Variation:
                    return SegmentFolderType.Variation;
                default:
                    throw new InvalidOperationException("Unknown SegmentFolderType");
            }
        }

        /// <summary>
        /// Only Report and Template are supported; any other document type throws before the root
        /// view model is resolved.
        /// </summary>
        private ViewModels.DocumentType GetViewModelDocumentType(Models.DocumentType documentType)
        {
            switch (documentType)
            {
                case Models.DocumentType.Report:
                    return ViewModels.DocumentType.Report;
                case Models.DocumentType.Template:
                    return ViewModels.DocumentType.Template;
                default:
                    throw new InvalidOperationException("Unknown DocumentType");
            }
        }

        /// <summary>
        /// The id is optional: no id means no rule, and a given id is looked up in the repository
        /// each time a command is mapped.
        /// </summary>
        private Data.DocumentSegments.SuppressionRule GetSuppressionRule(Guid? suppressionRuleId)
        {
            if (suppressionRuleId != null)
            {
                return _suppressionRuleRepository.FindSuppressionRule((Guid)suppressionRuleId);
            }

            return null;
        }

        /// <summary>
        /// A null Name makes Trim throw a NullReferenceException, so every dialog mapped through
        /// here needs a name set.
        /// </summary>
        private static string GetTrimmedSourceName(IEditOrCreateNewSegmentItemDialogViewModel source)
        {
            return source.Name.Trim();
        }
    }
}
