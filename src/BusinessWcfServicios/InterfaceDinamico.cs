/*
 * Routes a loosely typed request to one of several internal services and always hands back an
 * AjaxResponse. The public wrappers each fix a ServiciosGenericosInternos value and call
 * InterfaceGenerico. That method turns the input into the matching request type, reads its fields
 * and calls the service. Any exception is logged and turned into a response carrying its message.
 */
using System;
using GenericClass;
using Newtonsoft.Json;
using ServiciosSyvirix;


namespace BusinessWcfServicios
{
public class InterfaceDinamico
{        
    /// <summary>
    /// Takes the input as a typed object, a JSON string or any other object, so callers can pass
    /// whichever they hold. No exception escapes this method.
    /// </summary>
    public static AjaxResponse InterfaceGenerico(object pin, ServiciosGenericosInternos enu)
    {
        try
        {
            LoggerManager.LogError("Interpretando servicio: ", enu);
            dynamic data;
            switch (enu)
            {
                case ServiciosGenericosInternos.FolioAutomatico:

                    // Accepts the typed object as is and parses a string as JSON. Anything else is
                    // serialized and parsed again, so an anonymous or foreign object with matching
                    // property names maps onto the request type. Properties it lacks keep their
                    // defaults.
                    if (pin is FolioAutomaticoResult)
                        data = pin as FolioAutomaticoResult;
                    else if (pin is string _pin)
                        data = JsonConvert.DeserializeObject<FolioAutomaticoResult>(_pin);
                    else
                        data = JsonConvert.DeserializeObject<FolioAutomaticoResult>(JsonConvert.SerializeObject(pin));
                    // Because data is dynamic, member access and the call are bound at runtime. A
                    // binding failure throws here and is caught below rather than failing the
                    // build.
                    return new ServicioFolioAutomatico().FolioAutomatico(data.ProyectoID, data.ExpId, data.GrupoId, data.User, data.Proveedor);

                case ServiciosGenericosInternos.ObtenerCodigoPostal:

                    if (pin is SepomexResult)
                        data = pin as SepomexResult;
                    else if (pin is string _pin)
                        data = JsonConvert.DeserializeObject<SepomexResult>(_pin);
                    else
                        data = JsonConvert.DeserializeObject<SepomexResult>(JsonConvert.SerializeObject(pin));
                    return new ServicioSepomex().ValidaCodigoPostal(data.CodigoPostal);

                case ServiciosGenericosInternos.ObtieneSaasSirh:

                    if (pin is SaasSirhResult)
                        data = pin as SaasSirhResult;
                    else if (pin is string _pin)
                        data = JsonConvert.DeserializeObject<SaasSirhResult>(_pin);
                    else
                        data = JsonConvert.DeserializeObject<SaasSirhResult>(JsonConvert.SerializeObject(pin));
                    return new ServiciosOtros().ObtieneSaasSirh(data.ProyectoID, data.Sirh);

                case ServiciosGenericosInternos.CompareFaces:

                    if (pin is CompareFacesResult)
                        data = pin as CompareFacesResult;
                    else if (pin is string _pin)
                        data = JsonConvert.DeserializeObject<CompareFacesResult>(_pin);
                    else
                        data = JsonConvert.DeserializeObject<CompareFacesResult>(JsonConvert.SerializeObject(pin));
                    // Sends the request to the face service as a JSON string and parses its JSON
                    // reply as an AjaxResponse.
                    return JsonConvert.DeserializeObject<AjaxResponse>(Servicios.Rostros.CompareFaces(JsonConvert.SerializeObject(data)));

                default:
                    // Any other enum value gives a response holding only this message, without
                    // throwing.
                    return new AjaxResponse() { Mensaje = string.Format("Metodo {0} no encontrado", enu) };
            }
        }
        catch (Exception ex)
        {
            LoggerManager.LogError("Error del sistema: {0}", ex);
            // Fills only Mensaje with the exception text; every other field keeps its default.
            return new AjaxResponse()
            {
                Mensaje = ex.Message
            };
        }

    }

    /// <summary>
    /// Each wrapper just fixes the service value; behaviour on bad input is InterfaceGenerico's.
    /// </summary>
    public static AjaxResponse FolioAutomatico(object pin)
    {
        return InterfaceGenerico(pin, ServiciosGenericosInternos.FolioAutomatico);
    }

    public static AjaxResponse ObtenerCodigoPostal(object pin)
    {
        return InterfaceGenerico(pin, ServiciosGenericosInternos.ObtenerCodigoPostal);
    }

    public static AjaxResponse ObtieneSaasSirh(object pin)
    {
        return InterfaceGenerico(pin, ServiciosGenericosInternos.ObtieneSaasSirh);
    }
    public static AjaxResponse CompareFaces(object pin)
    {
        return InterfaceGenerico(pin, ServiciosGenericosInternos.CompareFaces);
    }

}
}
