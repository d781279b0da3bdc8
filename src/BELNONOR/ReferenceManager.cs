/*
 * Loads component definitions stored as gzip-compressed, binary-serialized ArrayLists and builds
 * library lists, icons and SVG previews from them. GetReference looks for the bytes among embedded
 * resources first, then in the user components directory, and copies the deserialized items into a
 * list. GetIcon reads the base64 bitmap at position 4 of that list. Each deserialization goes
 * through ComponentFileBinder. getUserSVGPreview opens a component file by path, takes the SVG
 * fragment at position 5 and writes it, wrapped in a page, to a temporary file.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Ionic.Zlib;
using System.Collections;
using com.solvaria.interfaces;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using BELNONOR;
using BELNONOR.Core.References;
namespace BELNONOR
{

public class ReferenceManager : ReferenceManagerX
{

    public ReferenceManager(IVBBApp BELNONORApp) : base(BELNONORApp)
    {
    }

    /// <summary>
    /// A component file is an ArrayList of strings and numbers; any other type named in the
    /// stream throws instead of being built.
    /// </summary>
    private sealed class ComponentFileBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The type is resolved only in the assembly that defines object and assemblyName is
            // ignored, so a type that lives only in another assembly is not found and is rejected.
            Type type = typeof(object).Assembly.GetType(typeName, false);
            // IsPrimitive admits types such as int, double, bool and char; decimal and DateTime
            // are not primitive and are refused.
            if (type == null || !(type == typeof(ArrayList) || type == typeof(string) || type.IsPrimitive))
                throw new SerializationException("Type not allowed in a component file: " + typeName);
            return type;
        }
    }

    override public void AppendBELNONORLibs(List<IopenBELNONORXmlDocument> xmllib)
    {
        Collection libLst = BELNONORCore.BELNONORApp.skin.getToolbarLibraries();
        foreach (string lib in libLst)
        {
            IopenBELNONORXmlDocument doc = BELNONORCore.getEmbeddedXMLDocument(lib);
            // Documents without a BELNONOR-LIB element are skipped; both branches below append the
            // document, so sheetType does not decide inclusion.
            IopenBELNONORXmlNode node = doc.DocumentElement.SelectSingleNode("//BELNONOR-LIB");
            if (node != null)
            {

                if (Operators.CompareString(node.Attributes.GetNamedItem("sheetType").FirstChild.Value, "Breadboard", false) == 0)
                {
                    string name = node.Attributes.GetNamedItem("name").FirstChild.Value;
                    xmllib.Add(doc);
                }
                else
                {
                    xmllib.Add(doc);
                }
            }
        }
    }


    override public List<Object> GetReference(string reference)
    {
        // Embedded resources take precedence over a same-named file in the user components
        // directory; null is returned when neither exists.
        byte[] bytes = BELNONORCore.getEmbeddedBytes(reference);

        //Get file from core
        if (bytes == null)
        {
            //Try to get from file
            string fName = BELNONORApp.Options.UserComponentsDirectory + reference;
            if (System.IO.File.Exists(fName))
            {
                bytes = System.IO.File.ReadAllBytes(fName);
            }
            else
            {
                return null;
            }
        }

        MemoryStream input = new MemoryStream(bytes);
        GZipStream inputz = new GZipStream(input, Ionic.Zlib.CompressionMode.Decompress);
        ArrayList o = (ArrayList)new BinaryFormatter { Binder = new ComponentFileBinder() }.Deserialize(inputz);

        List<Object> rnew = new List<Object>();

        foreach(Object ox in o){
            rnew.Add(ox);
        }

        return rnew;
    }

    override public IBitmap GetIcon(string reference)
    {
        // Position 4 holds the icon as a base64-encoded image; magenta pixels are made transparent
        // before it is wrapped.
        String img = Conversions.ToString(GetReference(reference)[4]);
        MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(img));

        //Get the bits
        System.Drawing.Bitmap bits = new System.Drawing.Bitmap(ms);
        bits.MakeTransparent(System.Drawing.Color.Magenta);
        return new ZalraTro.Platform.BitmapImpl(bits);
    }


    public String getUserSVGPreview(String name)
    {
        object o = null;

        // Operators.AddObject treats the null object as empty, so the path opened is name plus the
        // .BELNONORComponent extension, resolved against the working directory when name is not
        // absolute.
        FileStream file = new FileStream((Conversions.ToString(Operators.AddObject(Operators.AddObject(o, name), ".BELNONORComponent"))), FileMode.Open);
        GZipStream inputz = new GZipStream(file, CompressionMode.Decompress);
        ArrayList cmpArray = (ArrayList)new BinaryFormatter { Binder = new ComponentFileBinder() }.Deserialize(inputz);
        file.Close();

        String svg = Conversions.ToString(cmpArray[5]);

        string svgOutFN = null;
        // If reading the solution directory throws, the preview goes to the application temp
        // directory instead; either way the same file name is overwritten on each call.
        try
        {
            svgOutFN = BELNONORCore.BELNONORApp.CurrentSolution.SolutionDirectory.LocalPath + "previewTmp.svg";
        }
        catch (Exception ex)
        {
            svgOutFN = BELNONORApp.TempDirectory.LocalPath + "previewTmp.svg";
        }

        // The fragment is placed on a 210 by 297 mm page with a grey border inset 1 mm on each
        // side.
        svg = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?> " +
            @"<!DOCTYPE svg PUBLIC ""-//W3C//DTD SVG 1.1//EN"" ""http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd"">" +
            "<svg width=\"210mm\" height=\"297mm\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" >" +
        "<rect x=\"1mm\" y=\"1mm\" width=\"208mm\" height=\"295mm\" stroke=\"grey\" stroke-width=\"1\" fill=\"none\"/>" +
        svg + "</svg>";

        System.IO.File.WriteAllText(svgOutFN, svg);
        return "file://" + svgOutFN;
    }
}
}
