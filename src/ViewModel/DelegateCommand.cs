namespace DorveTra.ViewModel
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// 커맨드입니다.
    /// </summary>
    /// <typeparam name="T">실행을 위하여 전달해줄 파라미터의 형식입니다.</typeparam>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> onAction;

        public DelegateCommand(Action<T> onExecute)
        {
            this.onAction = onExecute;
        }

        public bool CanExecute(object parameter)
        {
            // This always returns true, and CanExecuteChanged is never raised here.
            return true;
        }

        /// <summary> 커맨드 실행 여부가 변경되었을 때 발생하는 이벤트입니다.</summary>
        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (this.onAction != null)
            {
                // A mismatched parameter throws InvalidCastException, and null throws
                // NullReferenceException when T is a value type.
                this.onAction((T)parameter);
            }
        }
    }
}
