/*
 * Names the form states none, view, add and edit.
 */
namespace Essbase.Data
{
	internal enum FormMode
	{
		None,

		View,

		Add,

		Edit
	}
}
