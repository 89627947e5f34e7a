/*
 * Declares a contract for objects that fill themselves from a raw byte array.
 */
using System;

namespace Avabel
{
    public interface ICreate
    {
        bool Create(Byte[] bytes);
    }
}
