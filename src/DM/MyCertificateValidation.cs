/*
 * A certificate policy that lets a request go ahead only when the validation problem code is zero.
 * KPI installs it before fetching the remote feed.
 */
using System.Net;
using System.Net.Security;
namespace QuavoRix.DM
{
    /*
     * certificate policy: accepts only certificates without validation problems
     * */
    public class MyCertificateValidation :ICertificatePolicy
       {

            public bool CheckValidationResult(ServicePoint sp, System.Security.Cryptography.X509Certificates.X509Certificate cert, WebRequest request, int problem)
            {
                return problem == 0;
            }
        }
}
