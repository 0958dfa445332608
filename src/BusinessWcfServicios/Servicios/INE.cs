/*
 * Checks a person's INE voter-card data through one of several providers and returns the outcome
 * as JSON. ConsultaINE parses the request into an IneResult and opens the project's database.
 * ValidaCamposRequeridosIne then checks the required fields, and the provider name picks a branch.
 * The INE and CECOBAN branches answer with fixed success values. The FIMPE branch loads its
 * settings from a catalog parameter, calls a SOAP service and writes a log row. The SYVIRIX branch
 * looks the data up with the stored procedure Digife_exists and also writes a log row.
 * VerifyIneByFinger and Similitud are separate entry points that work only on the JSON they
 * receive and use no database or outside service.
 */
using GenericClass;
using Newtonsoft.Json;
using System;
using System.Data;
using Syvirix.WsConsultas;
using System.IO;
using System.Configuration;
using System.Runtime.Serialization.Json;

namespace BusinessWcfServicios.Servicios
{
    /// <summary>
    /// Static entry points that take JSON text or a JSON stream and return JSON text, so the
    /// service layer above never handles the typed objects directly.
    /// </summary>
    public class INE
    {

        /// <summary>
        /// Always returns a serialized AjaxResponse. Validation messages, provider outcomes and
        /// exception messages all travel in Mensaje. ReturnedObject is set to the IneResult only
        /// when no exception was thrown.
        /// </summary>
        public static string ConsultaINE(string request)
        {
            // This container is filled step by step: validation appends to Mensaje through the ref
            // parameter, and the provider branches set Success and Mensaje.
            var responseContainer = new AjaxResponse();

            try
            {
                var ineResult = JsonConvert.DeserializeObject<IneResult>(request);
                GenericClass.LoggerManager.LogInfo("Peticion de consulta al INE");
                // Chooses the database for the request's ProyectoID. The next line builds
                // BussinesConsultas from Utils.TipoDb and Utils.CadenaConexion, so this call must
                // run before it.
                Utils.ConexionBd(ineResult.ProyectoID);
                BussinesConsultas bConsultas = new BussinesConsultas(Utils.TipoDb, Utils.CadenaConexion);
                // When validation fails, no provider branch runs. The IneResult is still attached,
                // and Mensaje holds the joined messages.
                if (ValidaCamposRequeridosIne(ineResult, ref responseContainer))
                {
                    GenericClass.LoggerManager.LogInfo("Proveedor: " + ineResult.Provedor);
                    // The match is exact and case-sensitive. Any provider name not listed, for
                    // example "ine" in lower case, ends in the default branch.
                    switch (ineResult.Provedor)
                    {
                        case "INE":
                            responseContainer.Mensaje = "Consulta exitosa";
                            responseContainer.Success = true;
                            ineResult.IneValido = true;
                            ineResult.RespuestaServicio = "true";
                            ineResult.DescripcionRespuesta = "Transaccion Exitosa";
                            break;
                        case "FIMPE":
                            // Request fields are filled from two places: versionJSON and datosMAFI
                            // from the stored configuration, and the rest from the caller's
                            // IneResult.
                            INEVerificationService fimpe = new INEVerificationService();
                            FIMPERequest fimpeRequest = new FIMPERequest();
                            //Obtenemos la configuracion del fimpe
                            using (DataSet dsProveedor = bConsultas.ExecuteDataSet("CFG.Get_CatParametros", "DATOS_FIMPE_ValidaINE"))
                            {
                                // Two levels of emptiness are told apart here: no table at all
                                // gives the MAFI message, and a table with no rows gives the
                                // missing-catParametro message.
                                if (dsProveedor.Tables.Count > 0)
                                {
                                    if (dsProveedor.Tables[0].Rows.Count > 0)
                                    {
                                        // Only the first row is read, and its Valor column must
                                        // hold JSON that fits DATOSFIMPEValidaINE. Extra rows are
                                        // ignored.
                                        var fimpeConfig = JsonConvert.DeserializeObject<DATOSFIMPEValidaINE>(dsProveedor.Tables[0].Rows[0]["Valor"].ToString());
                                        fimpeRequest.versionJSON = fimpeConfig.versionJSON;
                                        fimpeRequest.datosMAFI = fimpeConfig.datosMAFI;
                                        // The reference is generated once and stored on ineResult.
                                        // The same value then goes into the outgoing request, the
                                        // log row and the response sent back.
                                        ineResult.Referencia = Utils.RandomGuid(10);

                                        fimpeRequest.datosCliente = new DatosCliente
                                        {
                                            ocr = ineResult.Ocr,
                                            cic = ineResult.Cic,
                                            nombre = ineResult.Nombre,
                                            apellidoPaterno = ineResult.ApellidoPaterno,
                                            apellidoMaterno = ineResult.ApellidoMaterno,
                                            anioRegistro = ineResult.AnioRegistro,
                                            anioEmision = ineResult.AnioEmision,
                                            numeroEmision = ineResult.NumeroEmision,
                                            claveElector = ineResult.ClaveElector,
                                            curp = ineResult.Curp,
                                            consentimiento = ineResult.Consentimiento.ToString().ToLower(),

                                        };
                                        // Coordinates are forced to exactly nine characters. For
                                        // example, "19.4326" becomes "19.432600" and "-99.133208"
                                        // becomes "-99.13320". Validation has already rejected
                                        // empty Latitud and Longitud for FIMPE, so Length is read
                                        // on a non-empty string here.
                                        fimpeRequest.datosInstitucion = new DatosInstitucion
                                        {
                                            idInstitucion = "TEST_FMP",
                                            idEstacion = GenericClass.Utils.RandomGuid(10),
                                            fechaHora = DateTime.Now.ToString("yyyyMMddHHmmss"),
                                            referencia = ineResult.Referencia,
                                            latitud = ineResult.Latitud.Length > 9 ? ineResult.Latitud.Substring(0, 9) : ineResult.Latitud.PadRight(9, '0'),
                                            longitud = ineResult.Longitud.Length > 9 ? ineResult.Longitud.Substring(0, 9) : ineResult.Longitud.PadRight(9, '0'),
                                            codigoPostal = ineResult.CodigoPostal,
                                            ciudad = ineResult.Ciudad,
                                            estado = ineResult.Estado
                                        };

                                        // With no UrlFIMPE app setting, only Mensaje is set: the
                                        // service is not called, nothing is logged and Success is
                                        // left untouched.
                                        if (string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["UrlFIMPE"]))
                                        {
                                            responseContainer.Mensaje = "Falta la Url del Proveedor FIMPE";
                                        }
                                        else
                                        {
                                            fimpe.Url = ConfigurationManager.AppSettings["UrlFIMPE"];

                                            GenericClass.LoggerManager.LogInfo("Consultando al FIMPE: " + JsonConvert.SerializeObject(fimpeRequest));
                                            // The request object is serialized to JSON and sent as
                                            // the single string argument of the SOAP call. The
                                            // answer comes back as JSON text as well.
                                            string responseFIMPE = fimpe.verificaDatos(JsonConvert.SerializeObject(fimpeRequest));
                                            GenericClass.LoggerManager.LogInfo("Leyendo respuesta del fimpe: " + responseFIMPE);
                                            FIMPEResponse resFIMPE = JsonConvert.DeserializeObject<FIMPEResponse>(responseFIMPE);

                                            ineResult.RespuestaServicio = resFIMPE.respuestaServicio;
                                            ineResult.DescripcionRespuesta = resFIMPE.descripcionRespuesta;
                                            // Only codigoRespuesta "00" marks the card as valid.
                                            // Any other code, including "0", leaves IneValido
                                            // false, even though Success is still set to true
                                            // below.
                                            ineResult.IneValido = resFIMPE.codigoRespuesta == "00";
                                            responseContainer.Mensaje = "Consulta exitosa";
                                            responseContainer.Success = true;
                                            // The log row stores the serialized request together
                                            // with the provider's answer and the shared reference.
                                            // Each text value is wrapped in single quotes after
                                            // EscapaSql, and the literal text NULL is passed for
                                            // two positions.
                                            bConsultas.ExecuteNonQuery("BitacoraServicio_int",
                                                1,
                                                "'" + EscapaSql(resFIMPE.respuestaServicio) + "'",
                                                "'" + EscapaSql(JsonConvert.SerializeObject(fimpeRequest)) + "'",
                                                "'" + EscapaSql(resFIMPE.descripcionRespuesta) + "'",
                                                "NULL",
                                                "NULL",
                                                "'" + EscapaSql(ineResult.Referencia) + "'",
                                                0);
                                        }
                                    }
                                    else
                                    {
                                        // The catalog table exists but has no row for
                                        // DATOS_FIMPE_ValidaINE, so no request is built.
                                        responseContainer.Mensaje = "Falta especificar el catParametro: DATOS_FIMPE_ValidaINE";
                                    }

                                }
                                else
                                {
                                    GenericClass.LoggerManager.LogInfo("No existe configuracion para la seccion MAFI del proveedor");
                                    responseContainer.Mensaje = "No existe configuracion para la seccion MAFI del proveedor";
                                }
                            }

                            break;
                        // Like the INE case, this branch reports success without contacting
                        // anything.
                        case "CECOBAN":
                            responseContainer.Mensaje = "Consulta exitosa";
                            responseContainer.Success = true;
                            ineResult.IneValido = true;
                            ineResult.RespuestaServicio = "true";
                            ineResult.DescripcionRespuesta = "Transaccion Exitosa";
                            break;
                        case "SYVIRIX":
                            ineResult.Referencia = Utils.RandomGuid(10);
                            // The values are passed as preformatted SQL text. Strings are
                            // single-quoted after EscapaSql. The two year fields are
                            // bracket-delimited instead, with any ']' doubled to "]]", for example
                            // "20]1" becomes "[20]]1]". Consentimiento is sent as 1 or 0.
                            using (DataSet dsProveedor = bConsultas.ExecuteDataSet
                            (
                            "Digife_exists",
                            "'" + EscapaSql(ineResult.Ocr) + "'",
                            "'" + EscapaSql(ineResult.Cic) + "'",
                            "'" + EscapaSql(ineResult.Nombre) + "'",
                            "'" + EscapaSql(ineResult.ApellidoPaterno) + "'",
                            "'" + EscapaSql(ineResult.ApellidoMaterno) + "'",
                            "[" + ineResult.AnioRegistro.Replace("]", "]]") + "]",
                            "[" + ineResult.AnioEmision.Replace("]", "]]") + "]",
                            "'" + EscapaSql(ineResult.NumeroEmision) + "'",
                            "'" + EscapaSql(ineResult.ClaveElector) + "'",
                            "'" + EscapaSql(ineResult.Curp) + "'",
                            ineResult.Consentimiento ? 1 : 0))
                            {
                                // A match is signalled when the first column of the first row of
                                // the first table reads "1". Only then do Success and IneValido
                                // become true.
                                if (dsProveedor.Tables[0].Rows[0][0].ToString() == "1")
                                {
                                    responseContainer.Success = true;
                                    ineResult.IneValido = true;
                                    ineResult.RespuestaServicio = "true";
                                    ineResult.DescripcionRespuesta = "Consulta Exitosa";
                                }
                                else
                                {
                                    // On no match, Success keeps its earlier value, yet Mensaje
                                    // below still reads "Consulta exitosa", so callers must check
                                    // IneValido or RespuestaServicio for the outcome.
                                    ineResult.RespuestaServicio = "false";
                                    ineResult.DescripcionRespuesta = "No hubo coincidencia";
                                }
                                responseContainer.Mensaje = "Consulta exitosa";
                                // Unlike the FIMPE log, this one stores the serialized
                                // responseContainer as it is at this moment, which is before
                                // ReturnedObject is assigned, in place of a request body.
                                bConsultas.ExecuteNonQuery("BitacoraServicio_int",
                                         4,
                                         "'" + EscapaSql(ineResult.RespuestaServicio) + "'",
                                         "'" + EscapaSql(JsonConvert.SerializeObject(responseContainer)) + "'",
                                         "'" + EscapaSql(ineResult.DescripcionRespuesta) + "'",
                                         "NULL",
                                         "NULL",
                                         "'" + EscapaSql(ineResult.Referencia) + "'",
                                         0);
                            }
                            break;
                        // Normally unreachable after validation, because validation does not
                        // reject unknown providers. It is reached when the name is non-empty but
                        // unlisted.
                        default:
                            responseContainer.Mensaje = "No se encontro el Proveedor para consultar al INE";
                            break;
                    }
                }

                // Runs whether or not validation passed. On a failed validation, both fields hold
                // whatever the caller sent.
                GenericClass.LoggerManager.LogInfo("Descripcion Respuesta del Servicio: {0}", ineResult.DescripcionRespuesta);
                GenericClass.LoggerManager.LogInfo("Respuesta del Servicio: {0}", ineResult.RespuestaServicio);
                responseContainer.ReturnedObject = ineResult;
            }
            catch (Exception e)
            {
                // The exception text replaces any earlier Mensaje. Success is not reset here, and
                // ReturnedObject stays unset.
                LoggerManager.LogError("Error del sistema: {0}", e);
                responseContainer.Mensaje = e.Message;
            }
            return JsonConvert.SerializeObject(responseContainer);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil. A null input stays null.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }


        /// <summary>
        /// Checks every field instead of stopping at the first failure. Messages are appended to
        /// respuesta.Mensaje with no separator, so missing Ocr and Cic gives "Falta especificar
        /// OcrFalta especificar Cic". Returns true only when no check failed.
        /// </summary>
        public static bool ValidaCamposRequeridosIne(IneResult ineResult, ref AjaxResponse respuesta)
        {
            bool resultado = true;
            if (string.IsNullOrWhiteSpace(ineResult.Provedor))
            {
                respuesta.Mensaje += "Falta especificar Provedor";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.Ocr))
            {
                respuesta.Mensaje += "Falta especificar Ocr";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.Cic))
            {
                respuesta.Mensaje += "Falta especificar Cic";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.Nombre))
            {
                respuesta.Mensaje += "Falta especificar Nombre";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.ApellidoPaterno))
            {
                respuesta.Mensaje += "Falta especificar ApellidoPaterno";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.ApellidoMaterno))
            {
                respuesta.Mensaje += "Falta especificar ApellidoMaterno";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.AnioRegistro))
            {
                respuesta.Mensaje += "Falta especificar AnioRegistro";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.AnioEmision))
            {
                respuesta.Mensaje += "Falta especificar AnioEmision";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.NumeroEmision))
            {
                respuesta.Mensaje += "Falta especificar NumeroEmision";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.ClaveElector))
            {
                respuesta.Mensaje += "Falta especificar ClaveElector";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.Curp))
            {
                respuesta.Mensaje += "Falta especificar Curp";
                resultado = false;
            }
            if (string.IsNullOrWhiteSpace(ineResult.Consentimiento.ToString()))
            {
                respuesta.Mensaje += "Falta especificar Consentimiento";
                resultado = false;
            }

            // Only FIMPE has extra required fields. They cover the location data copied into
            // datosInstitucion. The other providers need nothing beyond the common set above.
            switch (ineResult.Provedor)
            {
                case "INE":
                    break;
                case "FIMPE":
                    if (string.IsNullOrWhiteSpace(ineResult.Latitud))
                    {
                        respuesta.Mensaje += "Falta especificar Latitud";
                        resultado = false;
                    }
                    if (string.IsNullOrWhiteSpace(ineResult.Longitud))
                    {
                        respuesta.Mensaje += "Falta especificar Longitud";
                        resultado = false;
                    }
                    if (string.IsNullOrWhiteSpace(ineResult.CodigoPostal))
                    {
                        respuesta.Mensaje += "Falta especificar CodigoPostal";
                        resultado = false;
                    }
                    if (string.IsNullOrWhiteSpace(ineResult.Ciudad))
                    {
                        respuesta.Mensaje += "Falta especificar Ciudad";
                        resultado = false;
                    }
                    if (string.IsNullOrWhiteSpace(ineResult.Estado))
                    {
                        respuesta.Mensaje += "Falta especificar Estado";
                        resultado = false;
                    }
                    break;
                case "CECOBAN":
                    break;
                case "SYVIRIX":
                    break;
                default:
                    
                    break;
            }

            return resultado;
        }


        /// <summary>
        /// Echoes the parsed IneResult back, marked successful, without checking it or calling any
        /// service. Exceptions from parsing are not caught here.
        /// </summary>
        public static string VerifyIneByFinger(string response)
        {
            var resultContainer = new AjaxResponse();
            var ineResult = JsonConvert.DeserializeObject<IneResult>(response);
            resultContainer.Success = true;
            resultContainer.ReturnedObject = ineResult;

            return JsonConvert.SerializeObject(resultContainer);
        }

        /// <summary>
        /// Decides a similarity outcome from the comparison data in the request and reports it with
        /// FIMPE-style codes: "0" when all checks pass, "110" when a name part does not match,
        /// "301" when similarity data is missing, and "500" on an exception.
        /// </summary>
        public static string Similitud(Stream request)
        {
            // Parsing happens before the try block, so malformed JSON throws to the caller instead
            // of producing the "500" answer. If the stream yields no INERequest, the cast gives
            // null, and the first access inside the try falls into the "500" branch.
            var jsonSerializer = new DataContractJsonSerializer(typeof(INERequest));
            var ineRequest = jsonSerializer.ReadObject(request) as INERequest;
            FIMPEResponse response = null;
            try
            {
                // Both similitud2 and similitud7 only need to be present. Their values are not
                // compared with any threshold.
                if (!string.IsNullOrWhiteSpace(ineRequest.respuestaINE.minutiaeResponse.similitud2) && !string.IsNullOrWhiteSpace(ineRequest.respuestaINE.minutiaeResponse.similitud7))
                {
                    // All three name flags must be true. One false flag among nombre,
                    // apellidoPaterno and apellidoMaterno gives code "110".
                    if (ineRequest.respuestaINE.dataResponse.respuestaComparacion.nombre && ineRequest.respuestaINE.dataResponse.respuestaComparacion.apellidoPaterno && ineRequest.respuestaINE.dataResponse.respuestaComparacion.apellidoMaterno)
                    {
                        response = new FIMPEResponse
                        {
                            codigoRespuesta = "0",
                            descripcionRespuesta = "Porcentaje de similitud correcta",
                            respuestaServicio = "true"
                        };
                    }
                    else
                    {
                        response = new FIMPEResponse
                        {
                            codigoRespuesta = "110",
                            descripcionRespuesta = "Parametros no validos",
                            respuestaServicio = "false"
                        };
                    }
                }
                else
                {
                    // Reached when either similarity value is null, empty or whitespace, whatever
                    // the name comparison says.
                    response = new FIMPEResponse
                    {
                        codigoRespuesta = "301",
                        descripcionRespuesta = "No se encontraron archivos de huellas en el sistema",
                        respuestaServicio = "false"
                    };
                }
                return JsonConvert.SerializeObject(response);
            }
            catch (Exception e)
            {
                // The exception message is appended directly to the description with no separator.
                response = new FIMPEResponse
                {
                    codigoRespuesta = "500",
                    descripcionRespuesta = "Ha ocurrido un error inesperado intentelo nuevamente" + e.Message,
                    respuestaServicio = "false"
                };
            }
            // Reached only through the catch block, because the try block returns on its own.
            return JsonConvert.SerializeObject(response);
        }

    }
}
