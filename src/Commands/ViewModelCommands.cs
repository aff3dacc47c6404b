/*
 * Turns view-model members into WPF commands, one subclass per window button. Each subclass hands
 * the base a lambda that reads the view model's can... property afresh on every CanExecute, plus
 * the matching method as Execute. The command parameter is ignored both ways.
 */
using System;
using System.Windows.Input;
using EvraZo.ViewModels;

namespace EvraZo.Commands
{
    /// <summary>
    /// A window button's command: CanExecute follows the view model's can... property, and WPF asks
    /// again whenever it requeries, so the buttons follow IsValid and the missing-variable state.
    /// </summary>
    public class ViewModelCommand : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Action execute;

        public ViewModelCommand(Func<bool> canExecute, Action execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        /// <summary>
        /// CommandManager.RequerySuggested is a static event raised on input and focus changes. A
        /// can... value that changes without such input shows on the button only after a requery,
        /// which CommandManager.InvalidateRequerySuggested forces.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) { return canExecute(); }
        public void Execute(object parameter) { execute(); }
    }

    public class PlaceSealCommand : ViewModelCommand
    {
        /// <summary>
        /// The lambda is needed because the can... property must be read at each check, not once
        /// here. The method group binds PlaceSealCommandMethod to this view model instance when the
        /// command is built.
        /// </summary>
        public PlaceSealCommand(MainWindowViewModel viewModel) : base(() => viewModel.canPlaceSealCommand, viewModel.PlaceSealCommandMethod) { }
    }

    public class SaveValuesCommand : ViewModelCommand
    {
        public SaveValuesCommand(MainWindowViewModel viewModel) : base(() => viewModel.canSaveValuesCommand, viewModel.SaveValuesCommandMethod) { }
    }

    public class PlaceSignatureCommand : ViewModelCommand
    {
        public PlaceSignatureCommand(MainWindowViewModel viewModel) : base(() => viewModel.canPlaceSignatureCommand, viewModel.PlaceSignatureCommandMethod) { }
    }

    public class SaveSignatureValuesCommand : ViewModelCommand
    {
        public SaveSignatureValuesCommand(MainWindowViewModel viewModel) : base(() => viewModel.canSaveSignatureValuesCommand, viewModel.SaveSignatureValuesCommandMethod) { }
    }
}
