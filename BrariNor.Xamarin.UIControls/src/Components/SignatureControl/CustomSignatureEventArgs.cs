/*
 * Passes a byte array to event handlers; the constructor stores it unchecked, null included.
 */
using System;

namespace LorleVo.Components.SignatureControl
{
    public class CustomSignatureEventArgs: EventArgs
    {
        public CustomSignatureEventArgs(byte[] value)
        {
            Value = value;
        }

        public byte[] Value { get; private set; }
    }
}
