/*
 * Names of the four internal generic services.
 */
namespace GenericClass
{
    public enum ServiciosGenericosInternos
    {
        FolioAutomatico,
        ObtenerCodigoPostal,
        ObtieneSaasSirh,
        CompareFaces
    }
}
