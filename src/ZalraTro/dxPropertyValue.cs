/*
 * Holds one mutable string in a public field.
 */
using System;

namespace ZalraTro {
    public class dxPropertyValue {
        public String Value;
    }
}
