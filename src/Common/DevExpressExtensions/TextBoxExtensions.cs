/*
 * Recognises text box shapes in the rich-edit API and reaches the model objects behind them.
 * GetContainerProperties and GetInnerShape read instance properties by name through
 * GetInstancePropertyValue, so they depend on those property names existing on the shape and on
 * the text box.
 */
using System;
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;

namespace Common.DevExpressExtensions
{
    public static class TextBoxExtensions
    {
        public static Boolean IsTextBox(this Shape shape)
        {
            // A shape counts as a text box only when its type is TextBox and its format reports
            // text.
            return shape.Type == ShapeType.TextBox && shape.ShapeFormat.HasText;
        }

        public static DrawingObjectContainerProperties GetContainerProperties(this Shape shape)
        {
            return shape.GetInstancePropertyValue<DrawingObjectContainerProperties>("ContainerProperties");
        }

        public static TextBox GetTextBox(this Shape textBoxShape)
        {
            if (!textBoxShape.IsTextBox())
            {
                // Guards the cast below, which assumes the text box of a text shape is the model
                // TextBox type.
                throw new InvalidOperationException("Shape is not a textBox.");
            }
            return (TextBox)textBoxShape.ShapeFormat.TextBox;
        }

        public static ModelShape GetInnerShape(this Shape textBoxShape)
        {
            // Non-text-box shapes throw InvalidOperationException from GetTextBox before any
            // property is read.
            return GetTextBox(textBoxShape)
                .GetInstancePropertyValue<ModelShape>("ModelObject");
        }
    }
}
