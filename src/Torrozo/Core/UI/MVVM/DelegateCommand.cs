using System;
using OpenSEMI.ClientBase.Command;

namespace Torrozo.Core.UI.MVVM
{
    /// <summary>
    /// Runs an action with the command parameter.
    /// </summary>
    public class DelegateCommand<T> : BaseCommand<T>
    {
        public DelegateCommand(Action<T> execute) : base(execute)
        {
        }
    }
}
