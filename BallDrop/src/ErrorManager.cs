/*
 * Static error, log and trace hooks each take a message string and have empty bodies.
 */
using System;

namespace BallDrop
{
    public static class ErrorManager
    {
        public static void error(String msg)
        {
        }

        public static void log(String msg)
        {
        }

        public static void trace(String msg)
        {
        }
    }
}
