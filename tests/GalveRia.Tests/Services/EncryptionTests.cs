using System;
using System.IO;
using System.Text;
using Data;
using Services;
using Unity;
using Xunit;

namespace GalveRia.Tests.Services
{
    /// <summary>
    /// The encryption helpers as the container builds them around an encryption key: a connection
    /// password comes back from its encrypted form, text that is not an encrypted password is
    /// refused with an error, and an encrypted file reads back. The key is drawn for each test.
    /// </summary>
    public class EncryptionTests
    {
        private static IUnityContainer CreateContainer()
        {
            var container = new UnityContainer();
            container.RegisterInstance(new EncryptionKey(Guid.NewGuid().ToString("N")));
            return container;
        }

        [Fact]
        public void EncryptedPasswordDecryptsToThePassword()
        {
            var container = CreateContainer();

            var encrypted = EncryptionHelper.GetEncryptedPassword("s3cret-pass", container);

            Assert.NotEqual("s3cret-pass", encrypted);
            Assert.Equal("s3cret-pass", EncryptionHelper.GetDecryptedPassword(encrypted, container));
        }

        [Fact]
        public void TextThatIsNotAnEncryptedPasswordIsRefused()
        {
            Assert.Throws<Exception>(() => EncryptionHelper.GetDecryptedPassword("not an encrypted password", CreateContainer()));
        }

        [Fact]
        public void EncryptedFileReadsBack()
        {
            var container = CreateContainer();
            var path = Path.GetTempFileName();
            try
            {
                using (var data = new MemoryStream(Encoding.Unicode.GetBytes("<License />")))
                {
                    container.Resolve<EncryptionWriter>().WriteSymmetricData(path, data, EncryptionOperation.Encrypt);
                }

                Assert.Equal("<License />", container.Resolve<EncryptionReader>().GetSymmetricStreamFromFile(path, EncryptionOperation.Decrypt).ReadToEnd());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
