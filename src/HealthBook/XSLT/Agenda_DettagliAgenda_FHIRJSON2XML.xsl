<!-- Agenda cloud, FHIR calendar, DettagliAgenda: the Schedule resource to AGENDE/AGENDA, with its location, doctor and planning horizon. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <AGENDE>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO[resourceType='Schedule']">
        <AGENDA id="{id}" descrizione="{comment}"
                id_ambulatorio="{substring-after(actor/reference[starts-with(., 'Location/')], 'Location/')}"
                id_medico="{substring-after(actor/reference[starts-with(., 'Practitioner/')], 'Practitioner/')}"
                inizio="{substring(planningHorizon/start, 1, 10)}" fine="{substring(planningHorizon/end, 1, 10)}" />
      </xsl:for-each>
    </AGENDE>
  </xsl:template>
</xsl:stylesheet>
