/*
 * Posts one error report as a JSON body with Date and Error fields; success shows only in
 * IsSuccess.
 */
using System;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;

namespace LannoTix.DataAccessLayer
{
    public class ErrorWebService : WebServiceBase, IErrorWebService
    {
        public Task Send(DateTime date, string error) => Post<object>(ApiAccessPoint.Error, new { Date = date, Error = error });
    }
}
