/*
 * Builds the Echo library under the EchoParameterConfig name and attaches its auxiliary,
 * special-function, special-algorithm and required-calculation helpers, each given this instance.
 */
using System;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Echo {
   public class Librarian : LibraryBaseClass {
      public Librarian(Int64 phase, EcmId module, ProductId product) :
         base(phase, module, product, "EchoParameterConfig") {

         this.AuxiliaryFunctions = new AuxiliaryFunctions(this);
         m_SpecialFunctions = new SpecialFunctions(this);
         m_SpecialAlgorithms = new SpecialAlgorithms(this);
         m_RequiredCalculations = new RequiredCalculations(this);
      }
   }
}
