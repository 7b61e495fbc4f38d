/*
 * Contract for one step of saving, with its inputs passed as a single parameter object.
 */
namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{

	internal interface ISaveFileProcessor
	{

		void Process(SaveFileProcessorParams @params);

	}

}
