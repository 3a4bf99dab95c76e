/*
 * Identifies the add-in's views, with MainSettingsView numbered zero.
 */
namespace RALRARIX.ISKN.ImportAddIn.ViewModels;

public enum ViewType
    {
    MainSettingsView = 0,
    ImportView,
    VectorizeView,
    DeanonymizeView,
    }
