/*
 * Internal contract with one method that receives an exception to handle.
 */
namespace EldeVel.Utility.ExceptionHandling 
{
    using System;

    internal interface IFatalExceptionHandler
    {
        void HandleException( Exception ex );
    }
}
