/*
 * Sends two base64-encoded face images to a face-comparison HTTP service and returns the outcome
 * as a JSON-serialized AjaxResponse. CompararRostros and CompareFaces follow the same path:
 * deserialize the request, validate it with ValidaCamposRequeridosRostros, and resolve the key,
 * secret and URL from the request or from application settings. They then post a form-encoded body
 * and copy the confidence score or error text into the request object, which becomes
 * ReturnedObject. They differ in where messages and the score are recorded. The remaining helpers
 * convert between base64 and images and read a JSON-valued parameter from a database stored
 * procedure.
 */
using Syvirix.WsConsultas;
using GenericClass;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
namespace BusinessWcfServicios.Servicios
{
    public class Rostros
    {
        const int MAX_DETECTED_FACES = 30;
        public static async Task<string> CompararRostros(string request)
        {
            GenericClass.AjaxResponse respuesta = new GenericClass.AjaxResponse();
            // Deserialization runs outside the try, so malformed request JSON throws to the caller
            // instead of being returned in Mensaje.
            CompareFacesResult subject = JsonConvert.DeserializeObject<CompareFacesResult>(value: request);

            try
            {
                // Validation appends its messages to respuesta.Mensaje; when it fails, no service
                // call is made, but the request is still logged and returned with its images
                // cleared.
                if (ValidaCamposRequeridosRostros(faceRequest: subject, respuesta: ref respuesta) )
                {
                    LoggerManager.LogInfo(parametros: $"Proveedor: {subject.Provedor}");
                    // The provider match is exact and case-sensitive, so any other value, for
                    // example "faceplusplus", goes to the "No existe el proveedor" branch.
                    if (subject.Provedor == "FacePlusPlus")
                    {
                        var client = new HttpClient();
                        // Settings supply the key and secret only when the request gives neither
                        // that credential nor ApiUrl; if ApiUrl is given, the request's own key is
                        // used even when empty. Example: ApiKey="" and ApiUrl="" reads
                        // ApiKey_FacePlusPlus, or uses the fixed literal when that setting is
                        // absent.
                        var api_key = string.IsNullOrEmpty(value: subject.ApiKey) && string.IsNullOrEmpty(value: subject.ApiUrl) ? System.Configuration.ConfigurationManager.AppSettings["ApiKey_FacePlusPlus"] != null ? System.Configuration.ConfigurationManager.AppSettings["ApiKey_FacePlusPlus"] : "YOUR_FACEPLUSPLUS_API_KEY" : subject.ApiKey;
                        var api_Secret = string.IsNullOrEmpty(value: subject.ApiSecret) && string.IsNullOrEmpty(value: subject.ApiUrl) ? System.Configuration.ConfigurationManager.AppSettings["APiSecret_FacePlusPlus"] != null ? System.Configuration.ConfigurationManager.AppSettings["APiSecret_FacePlusPlus"] : "YOUR_FACEPLUSPLUS_API_SECRET" : subject.ApiSecret;
                        // The URL falls back independently: an empty ApiUrl uses the
                        // APiUrl_FacePlusPlus setting if present, otherwise the fixed compare
                        // endpoint.
                        var api_Url = string.IsNullOrEmpty(value: subject.ApiUrl) ? System.Configuration.ConfigurationManager.AppSettings["APiUrl_FacePlusPlus"] != null ? System.Configuration.ConfigurationManager.AppSettings["APiUrl_FacePlusPlus"] : "https://api-us.faceplusplus.com/facepp/v3/compare" : subject.ApiUrl;

                        // The images are URL-encoded because base64 contains '+', '/' and '=';
                        // left unencoded, '+' would be read as a space by a form parser. The key
                        // and secret are inserted as they are.
                        var values = new StringContent(content: $"api_key={api_key}&api_secret={api_Secret}&image_base64_1={WebUtility.UrlEncode(subject.Rostro1)}&image_base64_2={WebUtility.UrlEncode(subject.Rostro2)}", encoding: Encoding.UTF8, mediaType: "application/x-www-form-urlencoded");
                        HttpResponseMessage tempResponse = client.PostAsync(requestUri: api_Url, content: values).Result;
                        LoggerManager.LogInfo(parametros: $"Consultando servicio de comparacion");
                        if (tempResponse.IsSuccessStatusCode)
                        {
                            string json = await tempResponse.Content.ReadAsStringAsync();
                            FacePlusPlusResponse responseObject = JsonConvert.DeserializeObject<FacePlusPlusResponse>(value: json);
                            // A body of "null" deserializes to null, which leaves the request
                            // fields unchanged apart from the later image clearing.
                            if (responseObject != null)
                            {
                                // error_message takes precedence over confidence, and a non-empty
                                // message marks the call as failed.
                                if (!string.IsNullOrEmpty(responseObject.error_message))
                                {
                                    respuesta.Mensaje = responseObject.error_message;
                                    respuesta.Success = false;
                                }
                                else if (responseObject.confidence > 0)
                                {
                                    // Any positive confidence counts as success regardless of its
                                    // size; for example 12.5 becomes "Score: 12.5" in all three
                                    // fields, formatted with the current culture.
                                    subject.RespuestaServicio = $"Score: {responseObject.confidence.ToString()}";
                                    subject.DescripcionRespuesta = $"Score: {responseObject.confidence.ToString()}";
                                    respuesta.Mensaje = $"Score: {responseObject.confidence.ToString()}";
                                    respuesta.Success = true;
                                }
                                else
                                {
                                    // With no error and a zero confidence, the faces arrays show
                                    // which image had no detectable face; texts are appended, so
                                    // if both are empty RespuestaServicio reads "Falta imagen,
                                    // Falta imagen".
                                    if (responseObject.faces1.Length == 0)
                                    {
                                        subject.RespuestaServicio += $"Falta imagen";
                                        subject.DescripcionRespuesta += $"No se encontro rostro en la imagen {subject.NomImg1}";
                                        respuesta.Mensaje += $"No se encontro rostro en la imagen {subject.NomImg1}";
                                    }
                                    if (responseObject.faces2.Length == 0)
                                    {
                                        subject.RespuestaServicio += $", Falta imagen";
                                        subject.DescripcionRespuesta += $", No se encontro rostro en la imagen {subject.NomImg2}";
                                        respuesta.Mensaje += $", No se encontro rostro en la imagen {subject.NomImg2}";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For a non-2xx status, RespuestaServicio holds the enum name, for
                            // example "BadRequest" for 400, and Success keeps its initial value.
                            subject.RespuestaServicio = tempResponse.StatusCode.ToString();
                            subject.DescripcionRespuesta = $"Error al consultar el servicio, codigo de error: {tempResponse.StatusCode}";
                        }
                    }
                    else
                    {
                        subject.RespuestaServicio = "No existe el proveedor";
                        subject.DescripcionRespuesta = "No existe el proveedor";
                        respuesta.Mensaje += $"No se encontro el Proveedor para consultar";
                    }
                }
                LoggerManager.LogInfo(parametros: $"Descripcion Respuesta del Servicio: {subject.DescripcionRespuesta}");
                LoggerManager.LogInfo(parametros: $"Respuesta del Servicio: {subject.RespuestaServicio}");
                // The images are blanked after logging and before being attached, so the
                // serialized response does not echo the base64 payloads; this also runs when
                // validation failed.
                subject.Rostro1 = subject.Rostro2 = string.Empty;
                respuesta.ReturnedObject = subject;
            }
            catch (Exception ex)
            {
                LoggerManager.LogError(parametros: $"Error del sistema: {ex}");
                // Mensaje is replaced here, which discards any validation text gathered earlier.
                respuesta.Mensaje = ex.Message;
            }

            return (JsonConvert.SerializeObject(value: respuesta));
        }

        /// <summary>
        /// Follows the same flow as CompararRostros but runs synchronously. It also sets Score,
        /// reports service errors through request_id and DescripcionRespuesta instead of Mensaje,
        /// uses fixed image numbers in the missing-face texts, and appends exception messages to
        /// Mensaje.
        /// </summary>
        public static string CompareFaces(string subject)
        {
            GenericClass.AjaxResponse respuesta = new GenericClass.AjaxResponse();
            CompareFacesResult facesRequest = JsonConvert.DeserializeObject<CompareFacesResult>(value: subject);
            try
            {
                if (ValidaCamposRequeridosRostros(faceRequest: facesRequest, respuesta: ref respuesta))
                {
                    LoggerManager.LogInfo(parametros: $"Proveedor: {facesRequest.Provedor}");
                    if (facesRequest.Provedor == "FacePlusPlus")
                    {
                        var client = new HttpClient();
                        var api_key = string.IsNullOrEmpty(value: facesRequest.ApiKey) && string.IsNullOrEmpty(value: facesRequest.ApiUrl) ? System.Configuration.ConfigurationManager.AppSettings["ApiKey_FacePlusPlus"] != null ? System.Configuration.ConfigurationManager.AppSettings["ApiKey_FacePlusPlus"] : "YOUR_FACEPLUSPLUS_API_KEY" : facesRequest.ApiKey;
                        var api_Secret = string.IsNullOrEmpty(value: facesRequest.ApiSecret) && string.IsNullOrEmpty(value: facesRequest.ApiUrl) ? System.Configuration.ConfigurationManager.AppSettings["APiSecret_FacePlusPlus"] != null ? System.Configuration.ConfigurationManager.AppSettings["APiSecret_FacePlusPlus"] : "YOUR_FACEPLUSPLUS_API_SECRET" : facesRequest.ApiSecret;
                        var api_Url = string.IsNullOrEmpty(value: facesRequest.ApiUrl) ? System.Configuration.ConfigurationManager.AppSettings["APiUrl_FacePlusPlus"] != null ? System.Configuration.ConfigurationManager.AppSettings["APiUrl_FacePlusPlus"] : "https://api-us.faceplusplus.com/facepp/v3/compare" : facesRequest.ApiUrl;

                        var values = new StringContent(content: $"api_key={api_key}&api_secret={api_Secret}&image_base64_1={WebUtility.UrlEncode(facesRequest.Rostro1)}&image_base64_2={WebUtility.UrlEncode(facesRequest.Rostro2)}", encoding: Encoding.UTF8, mediaType: "application/x-www-form-urlencoded");
                        HttpResponseMessage tempResponse = client.PostAsync(requestUri: api_Url, content: values).Result;
                        LoggerManager.LogInfo(parametros: $"Consultando servicio de comparacion");
                        if (tempResponse.IsSuccessStatusCode)
                        {
                            string json = tempResponse.Content.ReadAsStringAsync().Result;
                            FacePlusPlusResponse responseObject = JsonConvert.DeserializeObject<FacePlusPlusResponse>(value: json);
                            if (responseObject != null)
                            {
                                if (!string.IsNullOrEmpty(responseObject.error_message))
                                {
                                    // For a service-reported error, RespuestaServicio carries the
                                    // service's request_id and Success is not set.
                                    facesRequest.RespuestaServicio = responseObject.request_id;
                                    facesRequest.DescripcionRespuesta = responseObject.error_message;
                                }
                                else if (responseObject.confidence > 0)
                                {
                                    // Score keeps the bare confidence string, separate from the
                                    // "Score: " display texts.
                                    facesRequest.Score = responseObject.confidence.ToString();
                                    facesRequest.RespuestaServicio = $"Score: {responseObject.confidence.ToString()}";
                                    facesRequest.DescripcionRespuesta = $"Score: {responseObject.confidence.ToString()}";
                                    respuesta.Success = true;
                                }
                                else
                                {
                                    if (responseObject.faces1.Length == 0)
                                    {
                                        facesRequest.RespuestaServicio += $"Falta imagen 1";
                                        facesRequest.DescripcionRespuesta += $"No se encontro rostro en la imagen 1";
                                    }
                                    if (responseObject.faces2.Length == 0)
                                    {
                                        facesRequest.RespuestaServicio += $", Falta imagen 2";
                                        facesRequest.DescripcionRespuesta += $", No se encontro rostro en la imagen 2";
                                    }
                                }
                            }
                        }
                        else
                        {
                            facesRequest.RespuestaServicio = tempResponse.StatusCode.ToString();
                            facesRequest.DescripcionRespuesta = $"Error al consultar el servicio, codigo de error: {tempResponse.StatusCode}";
                        }
                    }
                    else
                    {
                        facesRequest.RespuestaServicio = "No existe el proveedor";
                        facesRequest.DescripcionRespuesta = "No existe el proveedor";
                        respuesta.Mensaje += $"No se encontro el Proveedor para consultar";
                    }
                }
                LoggerManager.LogInfo("Descripcion Respuesta del Servicio: {0}", facesRequest.DescripcionRespuesta);
                LoggerManager.LogInfo("Respuesta del Servicio: {0}", facesRequest.RespuestaServicio);
                facesRequest.Rostro1 = facesRequest.Rostro2 = string.Empty;
                respuesta.ReturnedObject = facesRequest;
            }
            catch (Exception ex)
            {
                LoggerManager.LogError("Error del sistema: {0}", ex);
                // Appending keeps any text already in Mensaje, unlike CompararRostros, which
                // replaces it.
                respuesta.Mensaje += ex.Message;
            }

            return (JsonConvert.SerializeObject(value: respuesta));
        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException on invalid base64, and the Bitmap
        /// constructor throws ArgumentException when the bytes are not a supported image. The
        /// caller owns the returned Bitmap and must dispose it.
        /// </summary>
        public static Bitmap Base64ToImage(string base64String)
        {
            Bitmap bmp = null;

            byte[] imageBytes = Convert.FromBase64String(base64String);
            using (MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length))
            {
                ms.Write(imageBytes, 0, imageBytes.Length);
                bmp = new Bitmap(ms);
            }

            return bmp;
        }

        /// <summary>
        /// Runs the [CFG].[Get_CatParametros] procedure with the parameter name wrapped in single
        /// quotes, takes the Valor column of the first row of the first table, and deserializes it
        /// as T.
        /// </summary>
        public static T ObtieneParametroJson<T>(BussinesConsultas cons, string parametro)
        {
            using (DataSet ds = cons.ExecuteDataSet("[CFG].[Get_CatParametros]", new object[] { $"'{parametro}'" }))
            {
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    string json = ds.Tables[0].Rows[0]["Valor"].ToString();
                    T respuesta = JsonConvert.DeserializeObject<T>(value: json);
                    return respuesta;
                }
                // A null DataSet, no tables or no rows yields default(T), which is null for
                // reference types and 0 for int.
                return default(T);
            }
        }

        /// <summary>
        /// Unlike the other helpers, this is an instance method. The image is re-encoded in the
        /// given format, for example ImageFormat.Png, before the base64 conversion, so the output
        /// depends on that format and not on the image's source encoding.
        /// </summary>
        public String ImageToBase64(Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Convert Image to byte[]
                image.Save(stream: ms, format: format);
                byte[] imageBytes = ms.ToArray();

                // Convert byte[] to Base64 String
                string base64String = Convert.ToBase64String(inArray: imageBytes);
                return base64String;
            }
        }

        /// <summary>
        /// Checks all three fields without stopping at the first failure, so every missing field is
        /// reported, and whitespace-only values count as missing. Messages are joined without
        /// separators; for example, both images missing gives "Falta especificar Rostro1Falta
        /// especificar Rostro2". Returns true only when all three fields are present.
        /// </summary>
        public static bool ValidaCamposRequeridosRostros(CompareFacesResult faceRequest, ref GenericClass.AjaxResponse respuesta)
        {
            bool valida = true;

            if (string.IsNullOrWhiteSpace(value: faceRequest.Provedor))
            {
                LoggerManager.LogInfo(parametros: "Falta especificar Provedor");
                respuesta.Mensaje += $"Falta especificar Provedor";
                valida = false;
            }

            if (string.IsNullOrWhiteSpace(value: faceRequest.Rostro1))
            {
                LoggerManager.LogInfo(parametros: "Falta especificar Rostro1");
                respuesta.Mensaje += $"Falta especificar Rostro1";
                valida = false;
            }

            if (string.IsNullOrWhiteSpace(value: faceRequest.Rostro2))
            {
                LoggerManager.LogInfo(parametros: "Falta especificar Rostro2");
                respuesta.Mensaje += $"Falta especificar Rostro2";
                valida = false;
            }

            return valida;
        }
    }
}
