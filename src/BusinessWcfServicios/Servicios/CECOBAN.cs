/*
 * Posts JSON requests to two remote validation endpoints whose URLs come from application
 * settings. Each public method checks that its setting key exists, serializes the request with
 * Json.NET and passes the URL and JSON to SendRequest. SendRequest performs the HTTP POST and
 * wraps either the raw response body or the error message in an AjaxResponse.
 */
using GenericClass;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Text;

namespace BusinessWcfServicios.Servicios
{
    public class CECOBAN
    {
        public static AjaxResponse ValidarCPV_TSA(ValidarCPV_TSA_Request request)
        {
            // A missing setting throws to the caller instead of being reported in the
            // AjaxResponse, because this check runs before SendRequest's try block.
            if (!System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains(value: "URL_CECOBAN_ValidarCPV_TSA"))
            {
                throw new Exception(string.Format("No existe la clave: [URL_CECOBAN_ValidarCPV_TSA] en el archivo de configuración"));
            }
            return SendRequest(URL: ConfigurationManager.AppSettings["URL_CECOBAN_ValidarCPV_TSA"].ToString(), jsonContent: JsonConvert.SerializeObject(value: request));
        }
        public static AjaxResponse ValidarCURP(ValidarCURP_Request request)
        {
            if (!System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains(value: "URL_CECOBAN_ValidarCURP"))
            {
                throw new Exception(string.Format("No existe la clave: [URL_CECOBAN_ValidarCURP] en el archivo de configuración"));
            }
            return SendRequest(URL: ConfigurationManager.AppSettings["URL_CECOBAN_ValidarCURP"].ToString(), jsonContent: JsonConvert.SerializeObject(value: request));
        }
        /// <summary>
        /// Realiza la peticion hacia el CECOBAN.
        /// </summary>
        /// <param name="URL">URL del CECOBAN.</param>
        /// <param name="jsonContent">String del Json del request.</param>
        /// <returns>Objeto del tipo AjaxResponse.</returns>
        private static GenericClass.AjaxResponse SendRequest(string URL, string jsonContent)
        {
            if(URL.ToLower().StartsWith("https"))
            {
                ServicePointManager.ServerCertificateValidationCallback = ((sender, certificate, chain, sslPolicyErrors) =>
                {
                    return sslPolicyErrors == SslPolicyErrors.None;
                });

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }

            GenericClass.AjaxResponse ajaxResponse = new GenericClass.AjaxResponse();

            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(requestUriString: URL);

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";

                byte[] byteArray = new UTF8Encoding().GetBytes(jsonContent);

                // ContentLength is the UTF-8 byte count, not the character count: "ñ" is one
                // character but two bytes.
                httpWebRequest.ContentLength = byteArray.Length;

                using (Stream dataStream = httpWebRequest.GetRequestStream())
                {
                    dataStream.Write(buffer: byteArray, offset: 0, count: byteArray.Length);
                }

                // GetResponse throws a WebException for error status codes and network failures,
                // so the catch below receives those cases.
                using (Stream responseStream = httpWebRequest.GetResponse().GetResponseStream())
                {
                    if (responseStream != null)
                    {
                        using (StreamReader reader = new StreamReader(stream: responseStream))
                        {
                            // The body is stored as an undeserialized string, and Success becomes
                            // true only after it has been read completely.
                            ajaxResponse.ReturnedObject = reader.ReadToEnd();
                            ajaxResponse.Success = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure only Mensaje is set; ReturnedObject and Success keep the values the
                // new AjaxResponse started with.
                ajaxResponse.Mensaje = ex.Message;
            }
            
            return ajaxResponse;
        }
    }

    
}
