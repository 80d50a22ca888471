using LorleVo.Enums;
using System.Collections.Generic;
using Xamarin.Forms;
namespace LorleVo.Components.ListViewControl
{
    /// <summary>
    /// defing DataTemplate
    /// </summary>
    public class ListDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// It contains ListDataTemplate,with frame ,
        /// Here we can access all Listview card items 
        /// </summary>
        public DataTemplate CardTemplate { get; set; }


        /// <summary>
        /// Contains listDataTemlplate for Material Design
        /// And its a default Template for ListView
        /// </summary>
        public DataTemplate MaterialTemplate { get; set; }

        /// <summary>
        /// This contains List DataTemplate for the BusinessCard
        /// </summary>
        public DataTemplate BusinessCardTemplate { get; set; }
        /// <summary>
        /// It will select the Template based on the TemplateType enum value.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns>it will return the selected Template</returns>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The container must be a ListViewComponent; any other container throws
            // InvalidCastException, since this is a direct cast.
            var itesmOwnerView = (ListViewComponent)container;
            // Selection depends only on the list's TemplateType, not on the item.
            switch (itesmOwnerView.TemplateType)
            {
                case ListTemplateType.Card:
                    return CardTemplate;
                case ListTemplateType.BusinessCard:
                    return BusinessCardTemplate;
                // Material and any unlisted TemplateType value, including an undefined enum
                // number, fall back to MaterialTemplate.
                case ListTemplateType.Material:
                default:
                    return MaterialTemplate;
            }
        }
    }
}
