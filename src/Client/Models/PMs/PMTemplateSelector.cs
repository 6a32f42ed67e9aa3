/*
 * Chooses the data template for each parameter from its Type: Share and DropDownList get their own
 * templates, and any other type gets DefaultTemplate. The three template properties are assigned
 * from outside, and an unset one makes the selector return null for that case.
 */
using System.Windows;
using System.Windows.Controls;

namespace VirgoUI.Client.Models.PMs
{
    public class PMTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate ShareTemplate { get; set; }
        public DataTemplate DropDownListTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Anything that is not a PMParameter, including a null item, skips the switch and gets
            // null instead of a template.
            PMParameter parameter = item as PMParameter;
            if (parameter != null)
            {
                switch (parameter.Type)
                {
                    case ParameterType.Share:
                        return ShareTemplate;
                    case ParameterType.DropDownList:
                        return DropDownListTemplate;
                    default:
                        return DefaultTemplate;
                }
            }

            return null;
        }
    }
}
