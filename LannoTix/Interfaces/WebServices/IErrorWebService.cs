using System;
using System.Threading.Tasks;

namespace LannoTix.Interfaces.WebServices
{
    public interface IErrorWebService : IWebService
    {
        /// <summary>
        /// Takes the error as text so that reports saved while offline can be sent later.
        /// </summary>
        Task Send(DateTime date, string error);
    }
}
