/*
 * Runs one LabVIEW support VI with JSON-serialized input and output. The constructor opens the VI
 * once through LVInterop. Call serializes the input contract and passes it, along with empty
 * output slots, as named VI parameters. It raises BeforeCalling and Called around the invocation,
 * turns LabVIEW's error code and exception text into .NET exceptions, and only then deserializes
 * the output. Dispose releases the opened VI.
 */
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;
using System;
using NationalInstruments.PackageBuilder.Engine;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   internal class LVSupportVI : IDisposable
   {
      private readonly LVInterop _lvInterop;
      private readonly string _viPath;
      private readonly VI _vi;

      /// <summary>
      /// Event signaled before the VI is called.
      /// </summary>
      public event EventHandler BeforeCalling;

      void RaiseBeforeCalling()
      {
         BeforeCalling?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>
      /// Event signaled after the Vi is called.
      /// </summary>
      public event EventHandler Called;
      
      void RaiseCalled()
      {
         Called?.Invoke(this, EventArgs.Empty);
      }

      internal LVSupportVI(string viPath, LVInterop lvInterop)
      {
         _lvInterop = lvInterop;
         _viPath = viPath;
         _vi = _lvInterop.OpenVI(_viPath);
      }

      internal void Call<TInput, TOutput>(TInput inputData, out TOutput outputData)
      {
         // The input is serialized with typeof(TInput), the static type argument, not the runtime
         // type of the object.
         string serializedInput = SerializeObject(inputData);
         string serializedOutput = String.Empty;
         //Inputs and Outputs
         const string SerializedInputVIParameter = "SerializedInputData";
         const string SerializedOutputVIParameter = "SerializedOutputData";
         //Outputs
         const string ReturnCodeName = "ErrorCode";
         const string ExceptionName = "Exception";

         var viParameters = new VIParameters();
         viParameters.Add(SerializedInputVIParameter, serializedInput, VIParameterDirection.In);
         // Output parameters are registered with placeholder values, an empty string and 0, so
         // that the VI has slots to fill; their values are read back from viParameters after the
         // call.
         viParameters.Add(SerializedOutputVIParameter, serializedOutput, VIParameterDirection.Out);
         viParameters.Add(ReturnCodeName, 0, VIParameterDirection.Out);
         viParameters.Add(ExceptionName, string.Empty, VIParameterDirection.Out);
         RaiseBeforeCalling();
         _vi.Call(ref viParameters, false);
         RaiseCalled();
         serializedOutput = viParameters.GetParameterValue(SerializedOutputVIParameter).ToString();
         string viException = viParameters.GetParameterValue(ExceptionName).ToString();
         // The error code is unboxed with a direct int cast, so the VI must return it as an int.
         int errorCode = (int)viParameters.GetParameterValue(ReturnCodeName);

         // This check runs before deserializing, so a cancelled or failed call throws without
         // parsing whatever output text came back.
         HandleLabVIEWReturnValues(viException, errorCode);

         outputData = DeserializeObject<TOutput>(serializedOutput);
      }

      private static void HandleLabVIEWReturnValues(string viException, int errorCode)
      {
         //The 43 is a special error code that communicates a cancel 
         const int cancelErrorCode = 43;
         // Codes are tested in order. 43 throws OperationCanceledException with the VI's message,
         // and 42 throws HandledException. Any other code, such as 0 or 5, throws only if the
         // exception text is non-empty and otherwise returns normally.
         if (errorCode == cancelErrorCode)
         {
            throw new System.OperationCanceledException(viException);
         }

         //The 42 is a special error code that communicates that the error is already displayed
         const int ErrorCodeAlreadyDisplayed = 42;
         if (errorCode == ErrorCodeAlreadyDisplayed)
         {
            throw new HandledException(
               "TSDU returned error code 42, indicating that it has already logged the error.");
         }

         if (!String.IsNullOrEmpty(viException))
         {
            throw new ViCallException(viException);
         }
      }

      private string SerializeObject<T>(T data)
      {
         using (MemoryStream memoryStream = new MemoryStream())
         {
            // Create a serializer
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));

            // Serialize the object
            serializer.WriteObject(memoryStream, data);

            // Reset the stream's position counter
            memoryStream.Position = 0;

            // Retrieve the JSON formatted string
            using (StreamReader reader = new StreamReader(memoryStream))
            {
               // The position was reset to 0 after WriteObject left the stream at its end;
               // otherwise this read would return an empty string.
               return reader.ReadToEnd();
            }
         }
      }

      private T DeserializeObject<T>(string serializedObject)
      {
         // A null or empty string yields default(T) instead of a serializer error, and default(T)
         // is null for the class contracts used here.
         if (string.IsNullOrEmpty(serializedObject)) return default (T);

         // The string is re-encoded as UTF-16 bytes for the serializer to read.
         using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(serializedObject)))
         {
            // Create a deserializer
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));

            // Deserialize the object
            return (T)serializer.ReadObject(stream);
         }
      }

      public void Dispose()
      {
         _vi?.Dispose();
      }
   }
}
