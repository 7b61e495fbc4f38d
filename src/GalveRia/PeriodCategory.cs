/*
 * A selectable category identified by an integer id, with change notification from the ViewModel
 * base through SetValue on both properties; equality and hashing use only CategoryId.
 */
using System;
using Common.ViewModelInfrastructure;

namespace GalveRia
{
    public class PeriodCategory : ViewModel, IEquatable<PeriodCategory>
    {
        private int _categoryId;
        private bool _isSelected;

        public int CategoryId
        {
            get { return _categoryId; } 
            set { SetValue(ref _categoryId, value, "CategoryId"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetValue(ref _isSelected, value, "IsSelected"); }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PeriodCategory);
        }

        /// <summary>
        /// IsSelected is ignored, so two instances with the same id are equal; a null argument
        /// makes the right side a null int?, so the comparison returns false.
        /// </summary>
        public bool Equals(PeriodCategory other)
        {
            return CategoryId == other?.CategoryId;
        }

        public override int GetHashCode()
        {
            return CategoryId.GetHashCode();
        }
    }
}
