/*
 * Builds a BitmapImage from image bytes held as base64 text inside the method. The text is decoded
 * to a byte array, written into an in-memory stream, and committed with an awaited StoreAsync. The
 * stream is then rewound and set as the image source. Any failure along the way returns null
 * instead of throwing, so callers must handle a null image.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Controls.Shared.XAML.Helpers
{
    internal static class LogoImageHelper
    {
        public static async Task<BitmapImage> GetImage()
        {
            try
            {
                const string imgDataText = "iVBORw0KGgoAAAANSUhEUgAAAEEAAAAtCAYAAADxwQZkAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAACTUAAAk1AYaqPFAAAAAadEVYdFNvZnR3YXJlAFBhaW50Lk5FVCB2My41LjExR/NCNwAABhpJREFUaEPtmVtsFFUYxyloBDEohsQEE2nlWuWiYgggNyN44RJeTKpGWoyJXFIjatREEfRBJT74wM2YKJeYCC0ItrtbeqG0BbnstpR2u1q2N2oXLbR1d2Z3Z2d3Z3bG8zWZ+u3smd2Z2cYYnYffy+43c8785pz/fjM7Rpbl8v87lgSCJYFgSSBYEgiWBIIlgWBJIFgSCJYEwqhJECXZ1sMlqi4MCfVnB4SGy38KdYMxqYJWqxCNRu0syzoUgsGgg1aXCYGMHYhLDkxCotfSyEpCRyhR/V5b5JeF54KDE8uY+JhTARmTcyogTatkg9uuRby/84lK9fFtbnft3Dn5wvRpuTIwIzdPPlFS4lTXZWLdpXAfHvfx2uBQLCHbaLU0TEloD4o1MPAdpwMJPHg67rMx0eO++CX1uY4cOnwVLl4RseDRubEOr/esuk6LPd7oNTzOZDIO3BxarRamJCyuD93GA+vlrp8CYvVt4bz6fNu3bO1VJADPr3nWD1tFXafm4pBQN74sICrnH0tW3g++2GVabTpMSVhUFxyRMKGMEV64GPZ91Rlt/plMqi+SqOwl2eC4Fb/wkovrUa+WGVUsA/mBzxcOhx3PrFzFYBHv7ni7C9eo8celCthq+NxvNHNeWm0mTEuAu7rlGuft5xNnaDUK3/XGnGNPByQ82ZKbqduizd2Wkg+lx0tc6jpAIqxV5wDJJSM5gDEloaiJ63L6xXO072iQCfvwhF9p5LppdUcPH2nCq2G+Rj58QcmBzrCxHMCYkgB3gva5FqXkzuNJzyfpTasDirdtv4FFPLd6jZ/n+ZF8gC0Hq1A5F6yyYyZyAGNKglGGSL+AJTzgYDhaHTCcD6ueTsqHd97aMbxyaDkAW1J9DqP8IxKA8eju3WtjYumaGU/bcD7EFQmQD8ePHXOtJQGMBTxBciBuMgcwoy4hIkp2D+kjIPw+bedbC0l+rDgf6h+HwnFSORNT/0Ko+f7o0aR8mP3IPPHObz0jAibbmWhXFjmAyUoCXMgZ8lP4ZmukfdX50B8PVbIhfMe10CMBKN6enA8Prtgg55QOjEoOYExJgAv47DrfMrWCDdMuMhN6JXAcZ1+tyocphR/JW0kbTqs3i2EJEE6ZOsa7SQOVV8WysA02ke3wSTvvhs+U7/VKkCSpvOjVTTexhKlrCuSD3dFGWr1ZDEmAMFveEOrHFwzkksSGuwMtK/TttKYFwlCp1yvh4P4DLVhA7rwn5XFHOuR7ypm4mxV1P19kwpAE6P7wxUPLfLAn2qinb5hkUEKjy1WfP3OWOCIhb7o8YU/lyNj5NUE/R0KYdqxRDEl4qiF0S5kE8LmXb6HVqQFJ+Bkik4RAIFCxfMnSEF4FH3y4s3NWNRvA47/soneeRtEtASYNk1cmABcFTRCtVg28bMGTTycBcuC1wiIfFrBx3fpBQRBszYxYO5FsBeU8OYRvemJZ54NuCQNR6Qx+ELrfzvC0OhpfdiT3+ukkHNi3LykHFi54jO/7ra9K+R62H1y8cq7RyAfdEuBpEd4U4cEz7WsAOrqZ1SyjHAdoSXA5nUk5MDPvYclhs6c8cRa4wj34fHNqgoFs8kG3BEh8CEI8uL0/foFWiyluibTjYwCaBMiBZaoc2LVz53VcoxAmFzw7NR96aLV6MBSM8C4RDwy9gC+S+u4QiJOLBAGwdKFlTtc2Qw5s3lSY1A9sXL9hUBRFzZXWQvIBVqNyThjna5P5YEjCge5okzKowhSSDe97Ip7aAaHBw4o1dYNCw+5feTe8QVJqXr/KdaTrE/bv3duKBQznQN/fOaAFLR9aGeP5YEgCaZZstGYpHYvqggPRhGzXkuC8ciUlByrsjpQc0KKAbAM8npl8MCQBYOOSAx6W8MBawKNvSJCG/0ugSfD7/RXLFi9JyoHdH++i5oAWcMHqfIB3m7RaLQxLABKEQ6R7XFofugXPBHhJwv8PK4kkeJuEj9ncxHW+6AzfAOD1HLTgXZ1dNaUlJU6FH0+cdEI/gI/TA7xag25WAebGG1gNpiRg4CcQ3jBDUMFk4N8gWt2/mawl/BewJBAsCQRLAsGSQLAkECwJBEuCLJf/Bdm9nO29NbAKAAAAAElFTkSuQmCC";
                // A malformed string makes FromBase64String throw a FormatException, which the
                // catch below turns into a null result.
                var imgData = Convert.FromBase64String(imgDataText);

                var stream = new InMemoryRandomAccessStream();
                var datawriter = new DataWriter(stream);
                datawriter.WriteBytes(imgData);
                // StoreAsync must complete before the image reads the stream, or the image would
                // get an incomplete buffer.
                await datawriter.StoreAsync();

                // Writing leaves the stream position at the end, and SetSource reads from the
                // current position, so the stream is rewound to offset 0 first.
                stream.Seek(0);
                var bitmapImage = new BitmapImage();
                bitmapImage.SetSource(stream);
                return bitmapImage;
            }
            catch
            {
                // Every exception is swallowed here, whether it comes from decoding, writing or
                // setting the source.
                return null;
            }
        }
    }
}
