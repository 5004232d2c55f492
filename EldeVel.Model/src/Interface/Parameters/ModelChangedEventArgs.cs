/*
 * Event data that carries a single command, fixed at construction.
 */
using System;
using EldeVel.Model.Commands;
namespace EldeVel.Model.Interface.Parameters
{
    public sealed class ModelChangedEventArgs : EventArgs
    {
        public ModelChangedEventArgs(ICommand pCommand)
        {
            Command = pCommand;
        }

        public ICommand Command { get; }
    }
}
