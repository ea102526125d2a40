/*
 * Declares an ErrorStack type that exposes Add for exceptions, Save and Clear, plus a fixed data
 * file name.
 */
using System;

using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;

namespace LannoTix.Models
{
    public class ErrorStack
    {
        const string Filename = "error.dat";

        public void Add(Exception ex)
        {
		
        }

        public void Save()
        {

        }

        public void Clear()
        {

        }
    }
}
