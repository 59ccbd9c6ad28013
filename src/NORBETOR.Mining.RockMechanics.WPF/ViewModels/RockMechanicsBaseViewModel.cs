/*
 * Common base for the rock mechanics view models, adding nothing to MvvmLight's ViewModelBase.
 */
using GalaSoft.MvvmLight;
using NORBETOR.Mining.RockMechanics.WPF.Services;

namespace NORBETOR.Mining.RockMechanics.WPF.ViewModels
{
    public class RockMechanicsBaseViewModel : ViewModelBase
    {

    }
}
