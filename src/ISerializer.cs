/*
 * Contract for reading and writing a TType from a file or a stream, each with an extra overload
 * taking a SymmetricAlgorithm. The new() constraint lets CreateInstance build an empty instance,
 * and the file overloads take a flag for a missing file.
 */
using System.IO;
using System.Security.Cryptography;

namespace BackupInfoParse
{
  public interface ISerializer<TType> where TType : new()
  {
    TType CreateInstance();

    TType Deserialize(string fileName, bool throwIfFileDoesNotExists);

    TType Deserialize(string fileName, bool throwIfFileDoesNotExists, SymmetricAlgorithm symmetricAlgorithm);

    TType Deserialize(Stream stream);

    TType Deserialize(Stream stream, SymmetricAlgorithm symmetricAlgorithm);

    void Serialize(string fileName, TType instance);

    void Serialize(string fileName, TType instance, SymmetricAlgorithm symmetricAlgorithm);

    void Serialize(Stream stream, TType instance);

    void Serialize(Stream stream, TType instance, SymmetricAlgorithm symmetricAlgorithm);
  }
}
