namespace GenericClass
{
    /// <summary>
    /// Respuesta generica de los servicios.
    /// </summary>
    public class AjaxResponse
    {
        public string Mensaje { get; set; }
        public bool Success { get; set; }
        public object ReturnedObject { get; set; }
    }
}
