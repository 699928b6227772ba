/*
 * Declares an empty attribute class with only a parameterless constructor.
 */
using System;
using SyveRa;

namespace LorraDor
{
    class StartupGameState : Attribute
    {
        public StartupGameState()
        {
        }
    }
}
