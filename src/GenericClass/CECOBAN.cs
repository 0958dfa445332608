namespace GenericClass
{
    public class ValidarCURP_Request
    {
        public string curp { get; set; }
    }

    /// <summary>
    /// Campos de la credencial para votar, los mismos que DatosCliente.
    /// </summary>
    public class ValidarCPV_TSA_Request : DatosCliente
    {
    }
}
