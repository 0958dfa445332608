using BusinessWcfServicios.Servicios;
using System;
using System.IO;

namespace ConsultaINE
{
    /// <summary>
    /// Ejemplo: lee la peticion JSON del archivo indicado e imprime la respuesta de INE.ConsultaINE.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine(INE.ConsultaINE(File.ReadAllText(args[0])));
        }
    }
}
