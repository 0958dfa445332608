/*
 * Runs a service request described by a JsonServicioGenerico: it loads a .NET assembly, calls one
 * of its public instance methods through reflection, and writes the outcome back into the same
 * request object. The target comes from one of two places. It is either the request's
 * initialmethod in Namespace.Class.Method form, whose DLL must sit under the service's own folder,
 * or the Get_PlugInManager row whose IdPlugIn matches the request id. Interpreta fills in missing
 * sections and resolves _plugin. ArmaPeticionDll then builds the DLL path and calls ExecuteMethod,
 * which creates the instance and binds the pin values to the method's parameters.
 * ExtraeRespuestaDll maps the returned value onto pout, response and data, and exceptions raised
 * along the way end up in response.error instead of leaving Interpreta.
 */
using GenericClass;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace BusinessWcfServicios
{
    public class ServicioDinamico
    {
        /// <summary>
        /// Request being interpreted; it is changed in place and is also the object returned to the
        /// caller.
        /// </summary>
        private JsonServicioGenerico _json;
        /// <summary>
        /// Project id passed to Utils.ConexionBd to choose the database holding the plugin table.
        /// </summary>
        private int _proyid;
        /// <summary>
        /// Plugin description read by key: "path", "assemblyname", "qualified" (the type name) and
        /// "method". It stays null when no plugin matches, which Interpreta reports as an
        /// unspecified service id.
        /// </summary>
        private Dictionary<string, string> _plugin;
        /// <summary>
        /// Full DLL path computed in ArmaPeticionDll, later handed to the plugin's data constructor
        /// under the "RutaDll" key.
        /// </summary>
        private string _rutadll;

        /// <summary>
        /// Adds a text wrapper around InterpretaJsonDinamico: it deserializes the JSON request,
        /// interprets it, and serializes the result, indented when pretty is true.
        /// </summary>
        public static string InterpretaJsonDinamicoString(string json, int proyid, bool pretty = false)
        {
            return JsonConvert.SerializeObject(InterpretaJsonDinamico(JsonConvert.DeserializeObject<JsonServicioGenerico>(json), proyid), pretty ? Formatting.Indented : Formatting.None);
        }

        /// <summary>
        /// Each call builds a fresh instance, so no state is carried over between requests.
        /// </summary>
        public static JsonServicioGenerico InterpretaJsonDinamico(JsonServicioGenerico json, int proyid)
        {
            ServicioDinamico serv = new ServicioDinamico(json, proyid);
            return serv.Interpreta();
        }

        public ServicioDinamico(JsonServicioGenerico json, int proyid)
        {
            _json = json;
            _proyid = proyid;
        }

        /// <summary>
        /// Fills null sections first so that later steps can read and write response, pin, pout and
        /// data without null checks.
        /// </summary>
        private JsonServicioGenerico Interpreta()
        {
            try
            {
                if (_json.response == null)
                {
                    _json.response = new JsonResponseGenerico();
                }
                if (_json.pin == null)
                {
                    _json.pin = new JsonPInGenerico();
                }
                if (_json.pout == null)
                {
                    _json.pout = new List<JsonParameterGenerico>();
                }
                if (_json.data == null)
                {
                    _json.data = new Dictionary<string, object>();
                }
                LoggerManager.LogInfo("Revisando si es especifico o Custom");
                // A non-empty initialmethod selects a custom service and skips the database lookup
                // entirely.
                if (!string.IsNullOrWhiteSpace(_json.initialmethod))
                {
                    string[] vs = _json.initialmethod.Split('.');
                    // Exactly three dot-separated parts are required, so "Ns.Clase.Metodo" gives
                    // qualified "Ns.Clase" and method "Metodo", while "A.Ns.Clase.Metodo" is
                    // rejected.
                    if (vs.Length != 3)
                    {
                        throw new Exception("Servicio custom no especificado correctamente " + _json.initialmethod);
                    }
                    // The assembly name is left empty, so the request's assemblypath has to point
                    // at the DLL file itself.
                    _plugin = new Dictionary<string, string> {
                        {"assemblyname", "" },
                        {"qualified", vs[0]+"."+vs[1] },
                        {"method", vs[2] },
                        {"path", _json.assemblypath }
                    };
                }
                else
                {
                    LoggerManager.LogInfo("Abriendo la base de datos");
                    Utils.ConexionBd(_proyid);
                    // Each plugin row carries the assembly location, the type name and the initial
                    // method; the row is chosen below by comparing IdPlugIn, as text, with the
                    // request id.
                    using (var ds = new Syvirix.WsConsultas.BussinesConsultas(Utils.TipoDb, Utils.CadenaConexion).ExecuteDataSet("Get_PlugInManager"))
                    {
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            var plug = (from row in ds.Tables[0].AsEnumerable()
                                        select new
                                        {
                                            parametros = row.Field<string>("parametros"),
                                            id = row.Field<int>("IdPlugIn"),
                                            path = row.Field<string>("AssemblyPath"),
                                            qualified = row.Field<string>("qualifiedName"),
                                            assemblyname = row.Field<string>("AssemblyName"),
                                            method = row.Field<string>("InitialMethod")
                                        }).FirstOrDefault(z => z.id.ToString() == _json.id);
                            // Copies the anonymous row into a string dictionary keyed by its
                            // property names. When no row matches, plug is null, the JSON is
                            // "null", and _plugin stays null.
                            _plugin = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(plug));
                        }
                    }
                }

                if (_plugin != null)
                {
                    LoggerManager.LogInfo("Se encontro el servicio especificado");
                    // success here means the plugin was found and called; the plugin's own outcome
                    // goes to servicesuccess in ExtraeRespuestaDll.
                    object result = ArmaPeticionDll();
                    _json.response.success = true;
                    ExtraeRespuestaDll(result);
                }
                else
                {
                    LoggerManager.LogInfo("Servicio no especificado {0}", _json.id);
                    _json.response.success = false;
                    _json.response.error = "Id de servicio no especificado";
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an invalid initialmethod or a missing DLL, is reported
                // through response instead of being thrown to the caller.
                LoggerManager.LogError("Error del sistema: {0}", ex);
                _json.response.success = false;
                _json.response.error = ex.Message;
            }

            return _json;
        }

        /// <summary>
        /// Resolves the DLL file, loads it from its bytes and runs the configured type and method
        /// through ExecuteMethod.
        /// </summary>
        private object ArmaPeticionDll()
        {
            string path = _plugin["path"];
            string assemblyname = _plugin["assemblyname"];
            string qualified = _plugin["qualified"];
            string method = _plugin["method"];
            LoggerManager.LogInfo("Servicio generico {0}", method);
            // A drive-letter path such as C:\plugins is taken as absolute; any other path is
            // combined with the folder of the running assembly.
            bool absolutepath = path.Contains(@":\");
            // CodeBase is a URI, so it is unescaped and its directory taken to get the service's
            // folder on disk.
            var codebase = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            string locationPath = System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(codebase.Path));
            // For relative paths, forward slashes in the assembly name become backslashes, e.g.
            // "bin/Plug.dll" becomes "bin\Plug.dll" under locationPath\path.
            _rutadll = absolutepath ? System.IO.Path.Combine(path, assemblyname) : System.IO.Path.Combine(locationPath, path, assemblyname.Replace("/", @"\"));
            LoggerManager.LogInfo(_rutadll);
            // Only custom services are checked here: their resolved full path must start with the
            // service folder plus a separator, so a path leaving that folder is refused.
            if (!string.IsNullOrWhiteSpace(_json.initialmethod) && !System.IO.Path.GetFullPath(_rutadll).StartsWith(locationPath + System.IO.Path.DirectorySeparatorChar))
            {
                throw new Exception("La dll del servicio custom debe estar en la carpeta del servicio " + _json.assemblypath);
            }

            // The assembly is loaded from the file's bytes rather than from its path.
            var assembly = System.Reflection.Assembly.Load(System.IO.File.ReadAllBytes(_rutadll));
            // GetType returns null for an unknown type name, and ExecuteMethod turns that into an
            // explanatory string result.
            return ExecuteMethod(assembly.GetType(qualified));
        }

        /// <summary>
        /// Creates the instance the method will be called on. It prefers the first public
        /// constructor that takes parameters and passes it the request's data dictionary as its
        /// single argument.
        /// </summary>
        private object CheckIFDataAndSendExtraParams(Type type)
        {
            if (type != null)
            {
                try
                {
                    LoggerManager.LogInfo("leyendo constructores");
                    var constructors = type.GetConstructors();
                    if (constructors.Any(z => z.GetParameters().Any()))
                    {
                        LoggerManager.LogInfo("asignando constructores con data");
                        var constructor = constructors.First(z => z.GetParameters().Any());
                        // Data gets the DLL path under "RutaDll", overwriting any value the
                        // request sent, before the constructor sees it.
                        if (_json.data.ContainsKey("RutaDll"))
                        {
                            _json.data["RutaDll"] = _rutadll;
                        }
                        else
                        {
                            _json.data.Add("RutaDll", _rutadll);
                        }
                        object[] parameters = new object[] { _json.data };
                        return constructor.Invoke(parameters);
                    }
                    else
                    {
                        LoggerManager.LogInfo("asignando contructor vacio");
                        // Without parameterized constructors the first public constructor is
                        // invoked with no arguments.
                        return constructors.First().Invoke(null);
                    }

                }
                catch (Exception ex)
                {
                    // Failures are only logged and null is returned, so the method is then invoked
                    // without an instance.
                    LoggerManager.LogError("Error del sistema: {0}", ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the public instance method, builds its arguments from pin and invokes it. Failures
        /// after lookup are returned as the exception message, so ExtraeRespuestaDll receives a
        /// string in place of a result.
        /// </summary>
        private object ExecuteMethod(Type type, bool intern = false)
        {
            string method = _plugin["method"];
            LoggerManager.LogInfo("leyendo type");
            if (type == null)
            {
                LoggerManager.LogInfo("Namespace de la dll no encontrado, por favor revise la configuracion");
                // Returned rather than thrown, so the caller reports it as a string result with
                // servicesuccess false.
                return "Namespace de la dll no encontrado, por favor revise la configuracion";
            }

            object classToCall = CheckIFDataAndSendExtraParams(type);

            MethodInfo methodInfo = null;
            LoggerManager.LogInfo("leyendo metodo");
            try
            {
                methodInfo = type.GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            }
            catch (AmbiguousMatchException)
            {
                // With overloads, custom services prefer the parameterless one and plugin-table
                // services prefer one with parameters. If neither is found, the first overload
                // with that name is used.
                var possibleMethods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(z => z.Name == method);
                foreach (var possibleMethod in possibleMethods)
                {
                    if (possibleMethod.GetParameters().Length == 0 && !string.IsNullOrWhiteSpace(_json.initialmethod))
                    {
                        methodInfo = possibleMethod;
                        break;
                    }
                    if (possibleMethod.GetParameters().Length != 0 && string.IsNullOrWhiteSpace(_json.initialmethod))
                    {
                        methodInfo = possibleMethod;
                        break;
                    }
                }
                if (methodInfo == null)
                {
                    methodInfo = possibleMethods.First();
                }
            }

            if (methodInfo == null)
            {
                LoggerManager.LogInfo("Metodo de la dll no encontrado, por favor revise la configuracion");
                return "Metodo de la dll no encontrado, por favor revise la configuracion";
            }

            LoggerManager.LogInfo("leyendo parametros");
            ParameterInfo[] parameters = methodInfo.GetParameters();
            // paramname is set from name so that pin and pout entries are matched by the same key.
            foreach (var itm in _json.pin.method)
            {
                itm.paramname = itm.name;
            }
            foreach (var itm in _json.pin.system)
            {
                itm.paramname = itm.name;
            }
            // System and method parameters are merged and sorted by order; this ordered list is
            // what positional binding below walks through.
            var plist = _json.pin.system.Union(_json.pin.method).OrderBy(z => z.order).ToList();
            if (parameters.Length == 0)
            {
                try
                {
                    LoggerManager.LogInfo("Ejecutando metodo sin parametros {0}", method);
                    return methodInfo.Invoke(classToCall, null);
                }
                catch (Exception ex)
                {
                    LoggerManager.LogError("Error del sistema: {0}", ex);
                    return ex.Message;
                }
            }
            else
            {
                if (plist.Count == 0)
                {
                    // A method with parameters cannot run without at least one pin entry.
                    throw new Exception("El metodo acepta parametros y no se especificaron en el json de entrada");
                }
                LoggerManager.LogInfo("sacando parametros de json");
                object[] args = new object[parameters.Length];
                int c = 0;
                foreach (var prm in parameters)
                {
                    // Parameters whose type is outside the System namespace and is neither an enum
                    // nor a struct are treated as a class. An instance is created and every pin
                    // entry whose name matches a field, ignoring case, is written into it.
                    if (prm.ParameterType.Namespace?.ToLower() != "system" && prm.ParameterType.BaseType?.Name.ToLower() != "enum" && prm.ParameterType.BaseType?.Name.ToLower() != "valuetype")
                    {
                        LoggerManager.LogInfo("Llenando parametro {0}", prm.Name);
                        // Activator.CreateInstance needs a public parameterless constructor on the
                        // parameter's class.
                        var klazz = Activator.CreateInstance(prm.ParameterType);
                        var fields = Utils.GetAllFieldsNested(klazz.GetType()).ToList();
                        foreach (var f in plist)
                        {
                            var field = fields.FirstOrDefault(z => z.Name.ToLower() == f.name?.ToLower());
                            if (field != null)
                            {
                                field.SetValue(klazz, GetFinalValue(f.datatype, f.value));
                            }
                        }
                        args[c] = klazz;
                        // The counter still advances here, so a class parameter uses up a position
                        // in plist for the simple parameters after it.
                        c++;
                        continue;
                    }
                    // Simple parameters bind by position: parameter c takes the c-th entry of the
                    // ordered list. For M(int a, string b) with entries order 1 "5" (int) and
                    // order 2 "x", the arguments are 5 and "x".
                    JsonParameterGenerico jp = plist.Skip(c).FirstOrDefault();
                    if (jp == null)
                    {
                        throw new Exception("No es posible ejecutar el metodo " + methodInfo.Name + " porque falta especificar en pluginmanager el parametro " + prm.Name);
                    }

                    args[c] = GetFinalValue(jp.datatype, jp.value);
                    // Only the first 100 characters of each value are logged.
                    LoggerManager.LogInfo("Llenando parametro {0}, valor: {1}", prm.Name, string.Join("", Convert.ToString(args[c]).Take(100)));
                    c++;
                }
                try
                {
                    LoggerManager.LogInfo("Ejecutando metodo {1} con {0} parametros", parameters.Count(), methodInfo.Name);
                    return methodInfo.Invoke(classToCall, args);
                }
                catch (Exception ex)
                {
                    LoggerManager.LogError("Error del sistema: {0}", ex);
                    return ex.Message;
                }
            }

        }

        /// <summary>
        /// Converts a pin value by its declared datatype. Only "int" is parsed, and unparsable text
        /// such as "abc" becomes 0; every other type returns the text unchanged.
        /// </summary>
        private object GetFinalValue(string type, string v)
        {
            switch (type)
            {
                case "string":
                    return v;
                case "int":
                    int.TryParse(v, out int ret);
                    return ret;
                case "array":
                    return v;
                case "list":
                    return v;
                default:
                    return v;
            }
        }

        /// <summary>
        /// Maps the method's result onto response and onto a copy of the pout list, which replaces
        /// _json.pout at the end. hecho records whether one of the specific branches handled the
        /// result.
        /// </summary>
        private void ExtraeRespuestaDll(object result)
        {
            LoggerManager.LogInfo("extrayendo respuesta");
            bool hecho = false;
            JsonServicioGenerico jsonorig;
            // With a "json" template on the plugin, its pout defines the outputs. Otherwise a
            // serialize and deserialize round trip copies the request, so filling values does not
            // touch _json until the final assignment.
            if (_plugin.ContainsKey("json"))
            {
                jsonorig = JsonConvert.DeserializeObject<JsonServicioGenerico>(_plugin["json"]);
            }
            else
            {
                jsonorig = JsonConvert.DeserializeObject<JsonServicioGenerico>(JsonConvert.SerializeObject(_json));
            }
            foreach (var itm in jsonorig.pout)
            {
                itm.paramname = itm.name;
            }
            if (result == null)
            {
                LoggerManager.LogInfo("no existe respuesta");
                _json.response.servicemessage = "No hubo resultado";
                _json.response.servicesuccess = false;
            }
            else if (result.GetType() == typeof(AjaxResponse))
            {
                LoggerManager.LogInfo("se encontro ajaxresponse");
                AjaxResponse r = (AjaxResponse)result;
                _json.response.servicemessage = r.Mensaje;
                _json.response.servicesuccess = r.Success;
                if (r.ReturnedObject == null)
                {
                    LoggerManager.LogInfo("no hay returnedobject");
                    // Returning here skips the final pout assignment, so the response keeps the
                    // pout sent in the request.
                    return;
                }
                if (r.ReturnedObject is Newtonsoft.Json.Linq.JObject jobj)
                {
                    LoggerManager.LogInfo("se encontro jobject");
                    foreach (var jpout in jsonorig.pout.OrderBy(z => z.order))
                    {
                        // Properties named ItemN fill the pout entry whose order is N, e.g.
                        // "Item2" sets the entry with order 2.
                        if (jobj.Properties().Any(z => z.Name.Replace("Item", "") == jpout.order.ToString()))
                        {
                            jpout.value = ((Newtonsoft.Json.Linq.JValue)jobj.Property("Item" + jpout.order.ToString()).Value).Value.ToString();
                        }
                    }
                    hecho = true;
                }
                else
                {

                    if (r.ReturnedObject.GetType().Name.Contains("Tuple"))
                    {
                        LoggerManager.LogInfo("se encontro tuple");
                        // A serialized tuple produces Item1, Item2 and so on, e.g. ("a", 3)
                        // becomes {"Item1":"a","Item2":3}, so the pout entry with order 2 gets
                        // "3".
                        var lista = JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonConvert.SerializeObject(r.ReturnedObject));
                        foreach (var jpout in jsonorig.pout.OrderBy(z => z.order))
                        {
                            if (lista.ContainsKey("Item" + jpout.order.ToString()))
                            {
                                jpout.value = lista["Item" + jpout.order.ToString()]?.ToString();
                            }
                        }
                        hecho = true;
                    }
                    else if (r.ReturnedObject is string ro)
                    {
                        Dictionary<string, object> lista;
                        // A blank string marks the result as handled without changing any output.
                        if (!string.IsNullOrWhiteSpace(ro))
                        {
                            LoggerManager.LogInfo("se encontro string");
                            LoggerManager.LogInfo("convirtiendo a dictionary");
                            // The string must be a JSON object; its keys are matched exactly
                            // against each pout paramname.
                            lista = JsonConvert.DeserializeObject<Dictionary<string, object>>(ro);
                            foreach (var jpout in jsonorig.pout.OrderBy(z => z.order))
                            {
                                LoggerManager.LogInfo("jpout de: " + JsonConvert.SerializeObject(jpout));
                                if (lista.ContainsKey(jpout.paramname))
                                {
                                    LoggerManager.LogInfo("se encontro output " + jpout.paramname);
                                    jpout.value = (lista[jpout.paramname] == null ? "" : lista[jpout.paramname].ToString());
                                }
                            }
                        }
                        hecho = true;
                    }
                    else if (r.ReturnedObject.GetType().Name.Contains("ExpandoObject"))
                    {
                        LoggerManager.LogInfo("se encontro dynamic");
                        var t = (IDictionary<string, object>)r.ReturnedObject;
                        if (jsonorig.pout.Count > 0)
                        {
                            // Pairs every dynamic key with every pout name that contains it as a
                            // substring, e.g. key "id" fills both "id" and "idcliente".
                            foreach (var w in t.Keys.SelectMany(
                                f => jsonorig.pout.Select(y => y.paramname),
                                (f, n) => new { f, n }).Where(e => e.n.Contains(e.f)).Select(e => new { e.f, e.n }))
                            {
                                jsonorig.pout.First(z => z.paramname == w.n).value = t[w.f]?.ToString();
                            }
                        }
                        // data is replaced by all the dynamic members, each normalized by
                        // GetFinalValue(object).
                        _json.data = new Dictionary<string, object>();
                        foreach (var o in t.Keys)
                        {
                            _json.data.Add(o, GetFinalValue(t[o]));
                        }
                        hecho = true;
                    }
                    else if (r.ReturnedObject.GetType().Namespace != "system")
                    {
                        LoggerManager.LogInfo("se encontro clase tipo 1");
                        // Indexer properties are excluded because reading them with GetValue would
                        // need index arguments.
                        PropertyInfo[] fields = r.ReturnedObject.GetType().GetProperties().Where(z => z.GetIndexParameters().Length == 0).ToArray();
                        if (jsonorig.pout.Count > 0)
                        {
                            var names = jsonorig.pout.Select(z => z.paramname);
                            foreach (PropertyInfo field in fields.Where(z => names.Contains(z.Name)))
                            {
                                jsonorig.pout.First(z => z.paramname == field.Name).value = field.GetValue(r.ReturnedObject, null)?.ToString();
                            }
                        }
                        // Only custom services get every property of the returned object copied
                        // into data.
                        if (!string.IsNullOrWhiteSpace(_json.initialmethod))
                        {
                            _json.data = new Dictionary<string, object>();
                            foreach (PropertyInfo field in fields)
                            {
                                _json.data.Add(field.Name, GetFinalValueOfKlazzForService(field, r.ReturnedObject));
                            }
                        }
                        hecho = true;
                    }
                    else if (result.GetType() == typeof(string))
                    {
                        if (result.ToString().StartsWith("{"))
                        {
                            LoggerManager.LogInfo("se encontro json");
                            string json = result.ToString();
                            _json.response.servicemessage = "Servicio completado";
                            _json.response.servicesuccess = true;
                            var lista = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                            foreach (var jpout in jsonorig.pout.OrderBy(z => z.order))
                            {
                                if (lista.ContainsKey(jpout.paramname))
                                {
                                    jpout.value = (lista[jpout.paramname] == null ? "" : lista[jpout.paramname].ToString());
                                }
                            }
                        }
                        else
                        {
                            LoggerManager.LogInfo("se encontro puro string");
                            _json.response.servicemessage = result.ToString();
                            _json.response.servicesuccess = true;
                        }
                        hecho = true;
                    }
                }
            }
            else if (result.GetType() == typeof(string))
            {
                LoggerManager.LogInfo("se encontro string");
                _json.response.servicemessage = result.ToString();
                _json.response.servicesuccess = false;
                hecho = true;
            }

            // Fallback for other result objects: public properties fill pout entries with the same
            // name, and the call is reported as successful.
            if (result != null && result.GetType().Namespace != "system" && !hecho)
            {
                LoggerManager.LogInfo("se encontro clase tipo 2");
                PropertyInfo[] fields = result.GetType().GetProperties();
                foreach (PropertyInfo field in fields)
                {
                    if (jsonorig.pout.Any(z => z.paramname == field.Name))
                    {
                        jsonorig.pout.First(z => z.paramname == field.Name).value = field.GetValue(result, null)?.ToString();
                    }
                }
                _json.response.servicemessage = "Consulta Exitosa";
                _json.response.servicesuccess = true;
            }
            _json.pout = jsonorig.pout;

        }

        /// <summary>
        /// Reads one property of the returned object and normalizes it for the data dictionary.
        /// </summary>
        private object GetFinalValueOfKlazzForService(PropertyInfo field, object returnedObject)
        {
            var val = field.GetValue(returnedObject, null);
            return GetFinalValue(val);
        }


        /// <summary>
        /// Normalizes a value for data. Null becomes "", generic types and types outside the System
        /// namespace pass through unchanged, and string, int, long, bool and decimal keep their
        /// type. Any other System value becomes its text, so a DateTime is stored as its ToString
        /// output.
        /// </summary>
        private object GetFinalValue(object val)
        {
            if (val == null)
            {
                LoggerManager.LogInfo("valor nulo");
                return "";
            }
            Type type = val.GetType();
            if (type.IsGenericType)
            {
                return val;
            }
            if (type.Namespace.ToLower() != "system")
            {
                return val;
            }
            switch (val)
            {
                case string str:
                    return str;
                case int integer:
                    return integer;
                case long integer:
                    return integer;
                case bool boolean:
                    return boolean;
                case decimal number:
                    return number;
                default:
                    LoggerManager.LogInfo("type desconocido");
                    return val.ToString();
            }
        }
    }
}
