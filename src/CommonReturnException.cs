/*
 * An exception that only carries a message, handed to Exception.
 */
using System;

public class CommonReturnException : Exception
{
    public CommonReturnException(string message) : base(message)
    {
    }
}
