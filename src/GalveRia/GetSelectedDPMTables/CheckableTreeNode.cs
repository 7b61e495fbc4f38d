/*
 * Wraps a content tree in view-model nodes that carry a three-state check flag and an expand flag.
 * The constructor builds the whole subtree at once through the abstract Create factory and links
 * each child back to its parent. Setting IsChecked pushes a definite value down to all descendants
 * and then re-derives each ancestor's state, which becomes null when its children disagree.
 * GetCheckedLeaves then collects the content of the checked leaves.
 */
using Common.Extensions;
using Common.ViewModelInfrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalveRia.GetSelectedDPMTables
{
	internal abstract class CheckableTreeNode<T> : ViewModel
	{
		protected CheckableTreeNode(T content, Func<T, IEnumerable<T>> getChildren)
		{
			Content = content;
			// Each child node builds its own subtree in turn, so the whole tree exists once the
			// root's constructor returns.
			Children = new List<CheckableTreeNode<T>>(getChildren(Content).Select(Create));
			foreach (var child in Children)
			{
				child.Parent = this;
			}
		}

		protected abstract CheckableTreeNode<T> Create(T content);

		private bool _isExpanded;
		public bool IsExpanded
		{
			get { return _isExpanded; }
			set { SetValue(ref _isExpanded, value); }
		}

		private CheckableTreeNode<T> Parent { get; set; }

		public T Content { get; }

		public IReadOnlyList<CheckableTreeNode<T>> Children { get; }

		private bool? _isChecked = false;
		public bool? IsChecked
		{
			get { return _isChecked; }
			set { SetIsChecked(value, true, true); }
		}

		public IEnumerable<T> GetCheckedLeaves()
		{
			// An inner node that is false yields nothing, while true or null (mixed) descends, so
			// only checked leaves come back; a parent with leaf A checked and leaf B unchecked is
			// null and returns only A.
			if (!Children.IsEmpty())
			{
				return IsChecked == false
					? Enumerable.Empty<T>()
					: Children.SelectMany(c => c.GetCheckedLeaves());
			}

			// A leaf counts only when it is exactly true.
			return IsChecked != true ? Enumerable.Empty<T>() : Content.Yield();
		}

		private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
		{
			// This equality check ends the recursion, because an ancestor set to the state it
			// already has propagates nothing further.
			if (value == _isChecked)
				return;

			_isChecked = value;

			// Null is not pushed down, so children keep their own states; only true or false
			// cascade. Children are told not to update their parent, which is re-evaluated once
			// afterward instead.
			if (updateChildren && _isChecked.HasValue)
			{
				foreach (var child in Children)
				{
					child.SetIsChecked(_isChecked, true, false);
				}
			}

			if (updateParent)
				Parent?.VerifyCheckState();

			OnPropertyChanged(nameof(IsChecked));
		}

		private void VerifyCheckState()
		{
			// Takes the first child's state and switches to null as soon as any sibling differs; a
			// node with no children gets null.
			bool? state = null;
			for (var i = 0; i < Children.Count; ++i)
			{
				var current = Children[i].IsChecked;
				if (i == 0)
				{
					state = current;
				}
				else if (state != current)
				{
					state = null;
					break;
				}
			}

			// updateChildren is false so the derived state does not overwrite the children, and
			// updateParent is true so the change climbs to the root.
			SetIsChecked(state, false, true);
		}
	}
}
