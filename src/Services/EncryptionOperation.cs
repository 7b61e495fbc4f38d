/*
 * Selects the direction of an encryption step: encrypt or decrypt.
 */
namespace Services
{
    public enum EncryptionOperation
    {
        Encrypt,
        Decrypt
    }
}
