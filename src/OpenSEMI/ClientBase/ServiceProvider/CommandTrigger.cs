/*
 * Declares two small interfaces in separate namespaces: a provider with a Create method, and a
 * command trigger initialized from a WPF FrameworkElement.
 */
using Torrozo.Core.RT.Log;
using OpenSEMI.ClientBase;
using System.Windows;
using VirgoUI.Client.Models;
using MECF.Framework.Common.OperationCenter;
using OpenSEMI.ClientBase.Command;

namespace OpenSEMI.ClientBase.ServiceProvider
{
    public interface IProvider
    {
        void Create();
    }
}

namespace OpenSEMI.ClientBase.Command
{
    public interface ICommandTrigger
    {
        void Initialize(FrameworkElement source);
    }
}
