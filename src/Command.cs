/*
 * Revit external command that makes two UiManager calls in order and reports success, or hands any
 * exception's text back to Revit with a failed result.
 */
using System;
using System.Linq;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;

namespace OctaneRenderPlugin
{
    //External command entry point invoked from the Revit interface
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                UiManager.LoadOctane();
                UiManager.ShowSetupForm();
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                // If LoadOctane throws, ShowSetupForm is never called, and the exception text
                // becomes the error message Revit receives.
                message = e.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// Reports the command as available whatever the application state or selected categories.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
